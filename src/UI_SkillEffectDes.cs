/*
 * Empty component that adds no behaviour beyond MonoBehaviour.
 */
using UnityEngine;

public class UI_SkillEffectDes : MonoBehaviour
{

}

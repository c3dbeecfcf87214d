/*
 * Holds an inspector-set sprite and disciple index.
 */
using UnityEngine;

public class UI_Headicon : MonoBehaviour
{
    public Sprite sprite;
    public int discipleIndex;
}

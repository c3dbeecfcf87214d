/*
 * Lists, in display order, the panels that a comic prefab reveals one at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CaricaturePart : MonoBehaviour
{
	public RectTransform[] caricatureParts;
}

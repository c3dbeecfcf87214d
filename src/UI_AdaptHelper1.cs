/*
 * Scales each listed RectTransform's scale and anchored position once by canvas height / 1334,
 * e.g. 1.5 at 2001.
 */
using UnityEngine;

public class UI_AdaptHelper1 : MonoBehaviour
{
    public RectTransform[] rects;

    private void Start()
    {
        foreach (var item in rects)
        {
            var scale = UIMgr.Instance.canvasHeigth / 1334f;
            item.localScale = scale * item.localScale;
            item.anchoredPosition = scale * item.anchoredPosition;
        }
    }
}

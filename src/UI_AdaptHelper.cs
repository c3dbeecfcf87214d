/*
 * Once at start, scales each listed rect's scale and anchored position by canvas width over 750,
 * e.g. width 1080 gives 1.44.
 */
using UnityEngine;

public class UI_AdaptHelper : MonoBehaviour
{
    public RectTransform[] rects;

    void Start()
    {
        foreach (var rect in rects)
        {
            float rate = MonoSinglton<UIMgr>.Instance.canvasWidth / 750f;
            Vector3 orginScale = rect.localScale;
            rect.localScale = rate * orginScale;
            rect.anchoredPosition = rate * rect.anchoredPosition;
        }
    }
}

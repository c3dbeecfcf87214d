/*
 * Shows one fading text hint over the UI, created on first use from the Prefabs/UI/UI_Tips prefab
 * and kept in the static Instance. A new call reuses a live instance and restarts its fade; when
 * the fade ends the object is destroyed.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_Tips : MonoBehaviour
{
    public Text hint;
    public Font normalFont;
    public Font hotFont;

    public float HintTime = 1.5f;

    private static UI_Tips Instance
    {
        get;
        set;
    }

    void showTips(string tip, int moveY, float hintTime = 1.5f, bool normal = false)
    {
        // Killing running tweens means a new tip restarts the fade rather than the old tween
        // closing it.
        hint.DOKill();
        // moveY is added to a base height of 337.
        hint.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, moveY + 337);
        hint.font = normal ? normalFont : hotFont;
        // An empty tip shows a loading text instead.
        hint.text = "".Equals(tip) ? "广告加载中..." : tip;
        var color = hint.color;
        hint.color = new Color(color.r, color.g, color.b, 1);
        
        hint.DOColor(new Color(color.r, color.g, color.b, 0), HintTime).OnComplete(() =>
        {
            Close();
        });
    }

    public static void ShowTips(string tip = "", int moveY = 0, float hintTime = 1.5f, bool normal = false)
    {
        // Unity's null check treats a destroyed instance as null, so after a fade ends a new one
        // is created.
        if (Instance != null)
        {
            Instance.showTips(tip, moveY, hintTime, normal);
            return;
        }
        Instance = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UI/UI_Tips").gameObject, MonoSinglton<UIMgr>.Instance.UIRoot.transform)
            .GetComponent<UI_Tips>();
        Instance.showTips(tip, moveY, hintTime, normal);
    }

    private static void Close()
    {
        Destroy(Instance.gameObject);
    }
}

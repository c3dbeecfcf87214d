using DG.Tweening;
using UnityEngine;

/// <summary>
/// 伤害飘字的回弹效果
/// The text pops up larger when shown and springs back to its normal size; a critical strike pops
/// larger. The flag is set after the pooled text is activated, so the pop starts on the next
/// LateUpdate rather than in OnEnable.
/// </summary>
public class ReboundEffect : MonoBehaviour
{
    public bool isCriticalStrike;

    [Header("普通放大倍数")]
    public float normalScale = 1.2f;
    [Header("暴击放大倍数")]
    public float criticalScale = 1.8f;
    [Header("回弹时间")]
    public float reboundTime = 0.2f;

    private bool hasRebound;

    void OnEnable()
    {
        hasRebound = false;
    }

    void LateUpdate()
    {
        if (hasRebound) return;
        hasRebound = true;
        // Only the scale is tweened; the rise tween started by UI_Main keeps running.
        transform.localScale = Vector3.one * (isCriticalStrike ? criticalScale : normalScale);
        transform.DOScale(1f, reboundTime).SetEase(Ease.OutBack);
    }
}

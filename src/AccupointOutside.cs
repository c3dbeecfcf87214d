/*
 * Pulses this object's scale between 1 and 1.3 using one-second linear tweens that yoyo forever.
 */
using DG.Tweening;
using UnityEngine;

public class AccupointOutside : MonoBehaviour
{
    void Start()
    {
        float time = 1f;
        transform.DOScale(1.3f, time).OnComplete(() =>
        {
            transform.DOScale(1f, time);
        }).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }
}

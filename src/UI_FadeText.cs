/*
 * Fades a background image and its text in or out with DOTween on unscaled time (SetUpdate(true)),
 * so it also runs while Time.timeScale is 0. ShowAndAutoHide chains fade in, a TimerManager wait
 * of heapDuration, then fade out and onFinish.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_FadeText : MonoBehaviour
{
    public Image imageBg;
    public Text fadeText;

    public void Show(float duration, System.Action onFinish)
    {
        this.gameObject.SetActive(true);
        Color startColor = imageBg.color;
        imageBg.color = new Color(startColor.r, startColor.g, startColor.b, 0);
        // onFinish fires when the background tween completes; the text tween runs alongside with
        // the same duration.
        imageBg.DOColor(new Color(startColor.r, startColor.g, startColor.b, 1), duration).SetUpdate(true).OnComplete(() =>
        {
            if (onFinish != null) onFinish();
        });

        {
            Color c = fadeText.color;
            fadeText.color = new Color(c.r, c.g, c.b, 0);
            fadeText.DOColor(new Color(c.r, c.g, c.b, 1), duration).SetUpdate(true);
        }
    }

    public void Hide(float duration, System.Action onFinish)
    {
        Color startColor = imageBg.color;
        imageBg.DOColor(new Color(startColor.r, startColor.g, startColor.b, 0), duration).SetUpdate(true).OnComplete(() =>
        {
            // The object is deactivated only after the fade out ends.
            this.gameObject.SetActive(false);
            if (onFinish != null) onFinish();
        });

        {
            Color c = fadeText.color;
            fadeText.DOColor(new Color(c.r, c.g, c.b, 0), duration).SetUpdate(true);
        }

    }

    public void ShowAndAutoHide(float fadeDuration, float heapDuration, System.Action onFinish)
    {
        this.Show(fadeDuration, () =>
        {
            TimerManager.Instance.ApplyTimer(heapDuration, () =>
            {
                this.Hide(fadeDuration, onFinish);
            }, true);
        });
    }

    public void SetText(string text)
    {
        fadeText.text = text;
    }
}

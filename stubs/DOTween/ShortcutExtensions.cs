// Stand-in replacement of DOTween for running headless: the DO* shortcuts on engine components.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Transform shortcuts and the by-target controls (DOKill, DOPause, DOPlay).</summary>
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored here and in DOMoveX, DOLocalMove, DOLocalMoveY and
            // DOAnchorPos; DOTween rounds the tweened values to whole numbers when it is true.
            return Tweens.Make(target, () => target.position, v => target.position = v, endValue, duration, Tweens.Lerp);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Make(target, () => target.position,
                v => { Vector3 p = target.position; p.x = v.x; target.position = p; },
                new Vector3(endValue, 0f, 0f), duration, Tweens.LerpX);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Tweens.Lerp);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Make(target, () => target.localPosition,
                v => { Vector3 p = target.localPosition; p.y = v.y; target.localPosition = p; },
                new Vector3(0f, endValue, 0f), duration, Tweens.LerpY);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Tweens.Lerp);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return Tweens.Make(target, () => target.localScale,
                v => { Vector3 s = target.localScale; s.x = v.x; target.localScale = s; },
                new Vector3(endValue, 0f, 0f), duration, Tweens.LerpX);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweens.Make(target, () => target.localScale,
                v => { Vector3 s = target.localScale; s.y = v.y; target.localScale = s; },
                new Vector3(0f, endValue, 0f), duration, Tweens.LerpY);
        }

        /// <summary>
        /// Kills the target's tweens (not those nested in a sequence); with `complete` they first jump
        /// to their end and fire OnComplete. Returns how many were killed.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> found = TweenRunner.ByTarget(target);
            foreach (Tween tween in found)
            {
                if (tween.isKilled) continue;
                tween.isKilled = true;
                if (complete)
                {
                    tween.GotoEnd();
                    tween.MarkComplete();
                }
            }
            return found.Count;
        }

        public static int DOPause(this Component target)
        {
            List<Tween> found = TweenRunner.ByTarget(target);
            // Every found tween is counted, even one that was already paused; DOTween counts only
            // the tweens that this call actually paused.
            foreach (Tween tween in found) tween.isPlaying = false;
            return found.Count;
        }

        public static int DOPlay(this Component target)
        {
            List<Tween> found = TweenRunner.ByTarget(target);
            // Every found tween is counted, even one that was already playing; DOTween counts only
            // the tweens that this call actually set playing.
            foreach (Tween tween in found) tween.isPlaying = true;
            return found.Count;
        }
    }

    /// <summary>UI shortcuts.</summary>
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweens.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Tweens.Lerp);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
        {
            return Tweens.Make(target, () => target.color, c => target.color = c, endValue, duration, Tweens.Lerp);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Text target, Color endValue, float duration)
        {
            return Tweens.Make(target, () => target.color, c => target.color = c, endValue, duration, Tweens.Lerp);
        }

        /// <summary>Tweens only the alpha of the image's colour.</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            return Tweens.Make(target, () => target.color,
                c => { Color now = target.color; now.a = c.a; target.color = now; },
                new Color(0f, 0f, 0f, endValue), duration, Tweens.LerpAlpha);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweens.Make(target, () => target.alpha, a => target.alpha = a, endValue, duration, Tweens.Lerp);
        }
    }

    /// <summary>Shortcuts the game has beyond the stock UI module.</summary>
    public static class NonStockDOTweenExtensions
    {
        /// <summary>Tweens the shadow's (or outline's) effect colour.</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Shadow target, Color endValue, float duration)
        {
            return Tweens.Make(target, () => target.effectColor, c => target.effectColor = c, endValue, duration, Tweens.Lerp);
        }
    }
}

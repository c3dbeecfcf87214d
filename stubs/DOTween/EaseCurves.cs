// Stand-in replacement of DOTween for running headless: the ease curves as plain formulas.
using System;

namespace DG.Tweening
{
    /// <summary>Maps the time fraction (0..1) of a loop to the value fraction.</summary>
    internal static class EaseCurves
    {
        public static float Evaluate(Ease ease, float x)
        {
            if (x <= 0f) return 0f;
            if (x >= 1f) return 1f;
            switch (ease)
            {
                case Ease.OutQuad:
                    return 1f - (1f - x) * (1f - x);
                case Ease.OutSine:
                    return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.OutBack:
                    {
                        const float overshoot = 1.70158f;
                        float u = x - 1f;
                        return 1f + (overshoot + 1f) * u * u * u + overshoot * u * u;
                    }
                case Ease.OutBounce:
                    return Bounce(x);
                // Unlisted eases such as InQuad run linear here; DOTween applies their real
                // curves.
                default:
                    return x;
            }
        }

        static float Bounce(float x)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (x < 1f / d) return n * x * x;
            if (x < 2f / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
            if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
            x -= 2.625f / d;
            return n * x * x + 0.984375f;
        }
    }
}

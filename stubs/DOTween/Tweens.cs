// Stand-in replacement of DOTween for running headless: making tweeners and mixing values.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Makes a playing tweener and registers it with the runner; unclamped value mixes.</summary>
    internal static class Tweens
    {
        public static TweenerCore<T, T, TOptions> Make<T, TOptions>(object target, Func<T> getter, Action<T> setter,
            T endValue, float duration, Func<T, T, float, T> interpolate) where TOptions : struct, IPlugOptions
        {
            TweenerCore<T, T, TOptions> tweener = new TweenerCore<T, T, TOptions>(target, getter, setter, endValue, duration, interpolate);
            TweenRunner.Add(tweener);
            return tweener;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> Make(object target, Func<Vector3> getter, Action<Vector3> setter,
            Vector3 endValue, float duration, Func<Vector3, Vector3, float, Vector3> interpolate)
        {
            return Make<Vector3, VectorOptions>(target, getter, setter, endValue, duration, interpolate);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> Make(object target, Func<Vector2> getter, Action<Vector2> setter,
            Vector2 endValue, float duration, Func<Vector2, Vector2, float, Vector2> interpolate)
        {
            return Make<Vector2, VectorOptions>(target, getter, setter, endValue, duration, interpolate);
        }

        public static TweenerCore<Color, Color, ColorOptions> Make(object target, Func<Color> getter, Action<Color> setter,
            Color endValue, float duration, Func<Color, Color, float, Color> interpolate)
        {
            return Make<Color, ColorOptions>(target, getter, setter, endValue, duration, interpolate);
        }

        public static TweenerCore<float, float, FloatOptions> Make(object target, Func<float> getter, Action<float> setter,
            float endValue, float duration, Func<float, float, float, float> interpolate)
        {
            return Make<float, FloatOptions>(target, getter, setter, endValue, duration, interpolate);
        }

        static float Mix(float a, float b, float f) => a + (b - a) * f;

        public static float Lerp(float a, float b, float f) => Mix(a, b, f);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float f) => new Vector2(Mix(a.x, b.x, f), Mix(a.y, b.y, f));

        public static Vector3 Lerp(Vector3 a, Vector3 b, float f) => new Vector3(Mix(a.x, b.x, f), Mix(a.y, b.y, f), Mix(a.z, b.z, f));

        public static Color Lerp(Color a, Color b, float f) => new Color(Mix(a.r, b.r, f), Mix(a.g, b.g, f), Mix(a.b, b.b, f), Mix(a.a, b.a, f));

        /// <summary>Only x moves (the setter writes only x).</summary>
        public static Vector3 LerpX(Vector3 a, Vector3 b, float f) => new Vector3(Mix(a.x, b.x, f), a.y, a.z);

        /// <summary>Only y moves (the setter writes only y).</summary>
        public static Vector3 LerpY(Vector3 a, Vector3 b, float f) => new Vector3(a.x, Mix(a.y, b.y, f), a.z);

        /// <summary>Only alpha moves (the setter writes only alpha).</summary>
        public static Color LerpAlpha(Color a, Color b, float f) => new Color(a.r, a.g, a.b, Mix(a.a, b.a, f));
    }
}

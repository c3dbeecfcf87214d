// Stand-in replacement of DOTween for running headless: the typed tweener and its option types.
using System;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    /// <summary>Base of everything a sequence can hold.</summary>
    public abstract class ABSSequentiable
    {
    }

    /// <summary>
    /// Tweens a value read by `getter` from its value at start to `endValue`, writing it through
    /// `setter` every frame; `interpolate` mixes start and end by the eased fraction.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        readonly Func<T1> getter;
        readonly Action<T1> setter;
        readonly T2 endValue;
        readonly Func<T1, T2, float, T1> interpolate;
        T1 startValue;

        internal TweenerCore(object target, Func<T1> getter, Action<T1> setter, T2 endValue, float duration,
            Func<T1, T2, float, T1> interpolate)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.interpolate = interpolate;
        }

        internal override void Startup()
        {
            if (!TargetDestroyed) startValue = getter();
        }

        internal override void Render(int loop, float time)
        {
            if (TargetDestroyed) return;
            setter(interpolate(startValue, endValue, EasedFraction(time)));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>Marks the option types of a tweener.</summary>
    public interface IPlugOptions
    {
    }

    /// <summary>Options of a Vector2/Vector3 tweener (none are used).</summary>
    public struct VectorOptions : IPlugOptions
    {
    }

    /// <summary>Options of a Color tweener (none are used).</summary>
    public struct ColorOptions : IPlugOptions
    {
    }

    /// <summary>Options of a float tweener (none are used).</summary>
    public struct FloatOptions : IPlugOptions
    {
    }
}

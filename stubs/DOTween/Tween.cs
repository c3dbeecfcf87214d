// Stand-in replacement of DOTween for running headless: the tween timeline shared by tweeners and sequences.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A tween's own timeline: an optional delay, then `loops` loops of `duration` seconds (-1 =
    /// endless), each loop restarting or, for yoyo, running backwards every second loop. A top-level
    /// tween is advanced by the runner every frame; a tween inside a sequence is driven by it.
    /// </summary>
    public abstract class Tween : ABSSequentiable
    {
        internal object target;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal bool isIndependentUpdate;
        internal TweenCallback onComplete;

        internal Sequence owner;
        internal bool isPlaying = true;
        internal bool isKilled;
        internal bool isComplete;
        bool isStarted;
        float elapsed;

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
        }

        /// <summary>Length of one loop in seconds.</summary>
        internal abstract float LoopDuration { get; }

        /// <summary>Delay plus all loops; an endless tween counts one loop (its place in a sequence).</summary>
        internal float FullDuration => delay + LoopDuration * (loops < 0 ? 1 : loops);

        /// <summary>Called once when the tween first plays, after its delay (reads start values).</summary>
        internal virtual void Startup() { }

        /// <summary>Shows the state at `time` seconds into the current loop (0..LoopDuration).</summary>
        internal abstract void Render(int loop, float time);

        /// <summary>True when the tween's Unity target was destroyed (the tween then stops silently).</summary>
        internal virtual bool TargetDestroyed => false;

        /// <summary>Advances a top-level tween by one frame's time; completes and kills it at its end.</summary>
        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay) return;
            float position = elapsed - delay;
            Goto(position);
            if (loops >= 0 && position >= LoopDuration * loops)
            {
                isKilled = true;
                MarkComplete();
            }
        }

        /// <summary>Puts the tween at `position` seconds after its delay (clamped to its end).</summary>
        internal void Goto(float position)
        {
            if (!isStarted)
            {
                isStarted = true;
                Startup();
            }
            float length = LoopDuration;
            int loop;
            float time;
            if (length <= 0f)
            {
                loop = 0;
                time = 0f;
            }
            else if (loops >= 0 && position >= length * loops)
            {
                loop = loops - 1;
                time = length;
            }
            else
            {
                loop = (int)(Math.Max(0f, position) / length);
                time = Math.Max(0f, position) - loop * length;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) time = length - time;
            Render(loop, time);
        }

        /// <summary>Fraction (0..1) of one loop reached at `time`, after the ease curve.</summary>
        internal float EasedFraction(float time)
        {
            float length = LoopDuration;
            return length <= 0f ? 1f : EaseCurves.Evaluate(ease, time / length);
        }

        /// <summary>Position at the end of the last loop (for DOKill with complete).</summary>
        internal void GotoEnd()
        {
            int count = loops < 0 ? 1 : loops;
            Goto(LoopDuration * count);
        }

        /// <summary>Marks the tween complete and fires OnComplete once.</summary>
        internal void MarkComplete()
        {
            if (isComplete) return;
            isComplete = true;
            Fire(onComplete);
        }

        /// <summary>Runs a callback; an exception is logged, as DOTween's safe mode does, not thrown.</summary>
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween callback error: " + e);
            }
        }
    }

    /// <summary>A tween that changes one value of a target (made by the DO* shortcuts).</summary>
    public abstract class Tweener : Tween
    {
        internal float duration;

        internal Tweener() : base(Ease.OutQuad) { }

        internal override float LoopDuration => duration;

        internal override bool TargetDestroyed => target is UnityEngine.Object unityObject && unityObject == null;
    }
}

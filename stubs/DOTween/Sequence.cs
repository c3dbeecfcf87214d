// Stand-in replacement of DOTween for running headless: a sequence of tweens, intervals and callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// A timeline of nested tweens and callbacks placed at start times (Append, Join, Insert,
    /// AppendInterval, AppendCallback). The sequence drives its nested tweens; its own ease maps its
    /// time (clamped to its length).
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Part
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        readonly List<Part> parts = new List<Part>();
        float length;
        float lastStart;
        int renderedLoop = -1;

        internal Sequence() : base(Ease.Linear) { }

        internal override float LoopDuration => length;

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.owner = this;
                length = Math.Max(length, at + tween.FullDuration);
            }
            else
            {
                length = Math.Max(length, at);
            }
            lastStart = at;
            parts.Add(new Part { at = at, tween = tween, callback = callback });
        }

        internal float Length => length;

        internal float LastStart => lastStart;

        internal void AddInterval(float interval)
        {
            lastStart = length;
            length += interval;
        }

        internal override void Render(int loop, float time)
        {
            if (loop != renderedLoop)
            {
                // A new loop fires the callbacks and completes the nested tweens again.
                if (renderedLoop >= 0)
                    foreach (Part part in parts)
                    {
                        if (part.tween != null) part.tween.isComplete = false;
                        else part.done = false;
                    }
                renderedLoop = loop;
            }
            float now = length <= 0f ? 0f : Math.Min(length, Math.Max(0f, EasedFraction(time) * length));
            foreach (Part part in parts.ToArray())
            {
                if (isKilled) return;
                if (part.callback != null)
                {
                    if (!part.done && now >= part.at)
                    {
                        part.done = true;
                        Fire(part.callback);
                    }
                    continue;
                }
                Tween tween = part.tween;
                if (tween.isKilled) continue;
                float local = now - part.at - tween.delay;
                if (local < 0f && !part.done) continue;
                part.done = true;
                tween.Goto(Math.Max(0f, local));
                if (tween.loops >= 0 && local >= tween.LoopDuration * tween.loops) tween.MarkComplete();
            }
        }
    }
}

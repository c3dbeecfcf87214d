// Stand-in replacement of DOTween for running headless: the chained settings and the sequence builders.
namespace DG.Tweening
{
    /// <summary>Chained settings (they return the tween itself) and the sequence builders.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>`loops` = -1 loops forever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            t.loopType = loopType;
            return t;
        }

        /// <summary>true: the tween runs on unscaled time (it keeps running while Time.timeScale is 0).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>The object that DOKill/DOPause/DOPlay on it find this tween by.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Adds the tween at the sequence's current end.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (Nestable(s, t)) s.Add(s.Length, t, null);
            return s;
        }

        /// <summary>Adds the tween at the start time of the part added last.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (Nestable(s, t)) s.Add(s.LastStart, t, null);
            return s;
        }

        /// <summary>Adds the tween at the given time of the sequence.</summary>
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (Nestable(s, t)) s.Add(atPosition, t, null);
            return s;
        }

        /// <summary>Extends the sequence by an empty stretch.</summary>
        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }

        /// <summary>Adds a callback fired when the sequence reaches its current end.</summary>
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.Length, null, callback);
            return s;
        }

        static bool Nestable(Sequence s, Tween t)
        {
            return t != null && t != s && t.owner == null && !t.isKilled;
        }
    }

    /// <summary>Control of a tween after it is made.</summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            t.isPlaying = true;
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            t.isPlaying = true;
        }
    }
}

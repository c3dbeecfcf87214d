// Stand-in replacement of DOTween for running headless: the hidden component that ticks the tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Lives on a hidden "[DOTween]" object made on demand. Every Update it advances each playing
    /// top-level tween by Time.deltaTime (Time.unscaledDeltaTime for SetUpdate(true)) and drops
    /// killed and completed ones. When the engine destroys the object (EngineHost.Reset) its tweens
    /// go with it and the next tween makes a new runner.
    /// </summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;

        readonly List<Tween> tweens = new List<Tween>();

        static TweenRunner Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject host = new GameObject("[DOTween]");
                    DontDestroyOnLoad(host);
                    instance = host.AddComponent<TweenRunner>();
                }
                return instance;
            }
        }

        internal static void Add(Tween tween)
        {
            Instance.tweens.Add(tween);
        }

        /// <summary>The live top-level tweens whose target is `target`.</summary>
        internal static List<Tween> ByTarget(object target)
        {
            List<Tween> found = new List<Tween>();
            if (instance == null || target == null) return found;
            foreach (Tween tween in instance.tweens)
                if (tween.owner == null && !tween.isKilled && ReferenceEquals(tween.target, target))
                    found.Add(tween);
            return found;
        }

        void Update()
        {
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.isKilled || tween.owner != null || !tween.isPlaying) continue;
                if (tween.TargetDestroyed)
                {
                    tween.isKilled = true;
                    continue;
                }
                try
                {
                    tween.Advance(tween.isIndependentUpdate ? unscaled : scaled);
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a failing tween is logged and dropped, the others go on.
                    tween.isKilled = true;
                    Debug.LogError("DOTween tween error: " + e);
                }
            }
            tweens.RemoveAll(tween => tween.isKilled || tween.owner != null);
        }
    }
}

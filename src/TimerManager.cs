using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an action once after a delay. Scaled timers follow Time.deltaTime, so they slow down with
/// the hit-freeze timeScale and stop at 0; timers that ignore timeScale follow the real clock,
/// which the UI and guide code use while the battle is paused.
/// </summary>
public class TimerManager : MonoSinglton<TimerManager>
{
    private class Timer
    {
        public float restTime;
        public Action callback;
        public bool ignoreTimeScale;
    }

    private List<Timer> timers = new List<Timer>();

    private float _lastRealTime;

    public override void Awake()
    {
        base.Awake();
        _lastRealTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The action runs in the first Update at which the delay has passed, never inside this call;
    /// a delay of 0 runs it in the next Update.
    /// </summary>
    public void ApplyTimer(float delay, Action callback, bool ignoreTimeScale = false)
    {
        Timer timer = new Timer();
        timer.restTime = delay;
        timer.callback = callback;
        timer.ignoreTimeScale = ignoreTimeScale;
        timers.Add(timer);
    }

    private void Update()
    {
        float realDelta = Time.realtimeSinceStartup - _lastRealTime;
        _lastRealTime = Time.realtimeSinceStartup;
        float scaledDelta = Time.deltaTime;

        // Works on a copy: callbacks may add timers, which then wait for the next Update.
        List<Timer> current = new List<Timer>(timers);
        foreach (var timer in current)
        {
            timer.restTime -= timer.ignoreTimeScale ? realDelta : scaledDelta;
        }
        // Timers due in the same frame run newest first: UI_OP.onFinish calls UI_Map.DelayClose(2)
        // before its own 2 second timer that opens UI_Main, and the map's close refreshes UI_Main.
        for (int i = current.Count - 1; i >= 0; i--)
        {
            var timer = current[i];
            if (timer.restTime > 0)
            {
                continue;
            }
            // Removed before it runs, so a callback that throws is not run again.
            timers.Remove(timer);
            if (timer.callback != null)
            {
                timer.callback();
            }
        }
    }
}

using System;
using System.Collections.Generic;

/// <summary>
/// A state played as a timeline. Enter builds the state's sequence from the machine's custom data,
/// each Stay advances it and fires the events whose time has come, and once totalTime has passed
/// onSequenceEnd is called, where the state chooses the next one.
/// </summary>
public abstract class CAnimaState : FSMState
{
    /// <summary>
    /// Event timeline of one state. Nested on purpose: a top-level Sequence would hide
    /// DG.Tweening.Sequence in the files that use the tween sequence.
    /// </summary>
    public class Sequence
    {
        /// <summary>
        /// Length of the sequence in seconds; events may change it while it plays.
        /// </summary>
        public float totalTime;

        object customData;
        List<KeyValuePair<float, Action<object>>> events = new List<KeyValuePair<float, Action<object>>>();
        int nextEvent;
        float timer;
        bool isEnd;
        bool isStop;

        /// <summary>
        /// Clears the timeline; overrides call it first and then set totalTime and add their
        /// events.
        /// </summary>
        public virtual void InitSequence()
        {
            totalTime = 0;
            events.Clear();
            nextEvent = 0;
            timer = 0;
            isEnd = false;
            isStop = false;
        }

        public void SetCustomData(object data)
        {
            customData = data;
        }

        /// <summary>
        /// Events are kept in time order whatever the order they are added in; events with the
        /// same time fire in the order they were added.
        /// </summary>
        public void AddEvent(float time, Action<object> callback)
        {
            int index = events.Count;
            while (index > nextEvent && events[index - 1].Key > time)
            {
                index--;
            }
            events.Insert(index, new KeyValuePair<float, Action<object>>(time, callback));
        }

        /// <summary>
        /// Advances the timeline and fires every due event with the custom data. Returns true
        /// once, on the tick where totalTime is reached; events due on that tick fire first. A
        /// stopped sequence (its state was left, possibly by one of its own events) fires nothing
        /// more.
        /// </summary>
        public bool Advance(float deltaTime)
        {
            if (isEnd || isStop)
            {
                return false;
            }
            timer += deltaTime;
            while (!isStop && nextEvent < events.Count && events[nextEvent].Key <= timer)
            {
                var callback = events[nextEvent].Value;
                nextEvent++;
                callback(customData);
            }
            if (isStop || timer < totalTime)
            {
                return false;
            }
            isEnd = true;
            return true;
        }

        public void Stop()
        {
            isStop = true;
        }
    }

    Sequence curSequence;
    FSMCore curFsm;

    public abstract Sequence GetSequence(object customData = null);

    public override void Enter(FSMCore fsm)
    {
        base.Enter(fsm);
        curFsm = fsm;
        curSequence = GetSequence(fsm.customData);
        curSequence.InitSequence();
    }

    public override void Stay(FSMCore fsm, float timeHeap)
    {
        base.Stay(fsm, timeHeap);
        Sequence sequence = curSequence;
        if (sequence != null && sequence.Advance(timeHeap))
        {
            onSequenceEnd(fsm);
        }
    }

    public override void Exit(FSMCore fsm)
    {
        base.Exit(fsm);
        if (curSequence != null)
        {
            curSequence.Stop();
            curSequence = null;
        }
    }

    /// <summary>
    /// Called once when the sequence has played to its end. The base releases the finished
    /// sequence, so the state stays put with nothing left to fire; overrides switch to the next
    /// state (skills to IdleState).
    /// </summary>
    public virtual void onSequenceEnd(FSMCore fsm)
    {
        curSequence = null;
    }

    /// <summary>
    /// Ends the current sequence now, without firing its remaining events, and runs onSequenceEnd.
    /// </summary>
    public void ForceEnd()
    {
        if (curSequence == null)
        {
            return;
        }
        curSequence.Stop();
        onSequenceEnd(curFsm);
    }
}

// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Runs coroutines (nested IEnumerators, Coroutine, WaitForSeconds on scaled time,
    /// CustomYieldInstruction such as WaitForSecondsRealtime, AsyncOperation, null = one frame) and
    /// Invoke/InvokeRepeating timers (scaled time).</summary>
    internal static class Scheduler
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string methodName;
            public double at;
            public float repeatRate;
            public bool cancelled;
        }

        internal static void Reset()
        {
            foreach (Coroutine co in running) co.done = true;
            running.Clear();
            invokes.Clear();
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
            if (Object.IsNull(owner) || !owner.gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '"
                    + (owner is null ? "null" : owner.gameObjectRef.name) + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineHost.ReportException(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object yielded = top.Current;
                co.waitFrame = Time.frameCount;
                co.waitingOn = yielded;
                if (yielded is CustomYieldInstruction custom)
                {
                    // Unity runs it as a nested routine: checked at once (this starts a realtime wait now).
                    bool keepWaiting;
                    try { keepWaiting = custom.keepWaiting; }
                    catch (Exception e) { EngineHost.ReportException(e); co.done = true; return; }
                    if (!keepWaiting) continue;
                    return;
                }
                if (yielded is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (yielded is Coroutine other)
                {
                    if (other.done) continue;
                    return;
                }
                if (yielded is WaitForSeconds wait)
                {
                    co.resumeAt = Time.timeValue + wait.seconds;
                    return;
                }
                // Any object not matched above resumes on the next frame, because Ready returns
                // true for it. In Unity, some yield instructions, such as WaitForEndOfFrame,
                // resume within the same frame instead.
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount <= co.waitFrame) return false;
            object w = co.waitingOn;
            if (w == null) return true;
            if (w is CustomYieldInstruction custom)
            {
                try { return !custom.keepWaiting; }
                catch (Exception e) { EngineHost.ReportException(e); co.done = true; return false; }
            }
            if (w is Coroutine other) return other.done;
            if (w is WaitForSeconds) return Time.timeValue >= co.resumeAt;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done) continue;
                if (Object.IsNull(co.owner) || !co.owner.gameObjectRef.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Step(co);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running)
            {
                if (co.owner == (object)owner && co.root == routine) co.done = true;
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in running)
            {
                if (co.owner == (object)owner && co.methodName == methodName) co.done = true;
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
            {
                if (co.owner == (object)owner) co.done = true;
            }
        }

        // ---------------------------------------------------------------- Invoke

        internal static void Invoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            if (Messages.Find(owner.GetType(), methodName) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, at = Time.timeValue + time, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (e.owner == (object)owner && (methodName == null || e.methodName == methodName)) e.cancelled = true;
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (Object.IsNull(e.owner)) { e.cancelled = true; continue; }
                if (Time.timeValue < e.at) continue;
                if (e.repeatRate > 0f) e.at += e.repeatRate;
                else e.cancelled = true;
                Messages.CallByName(e.owner, e.methodName, null);
            }
            invokes.RemoveAll(e => e.cancelled);
        }
    }
}

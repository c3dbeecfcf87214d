// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System.Collections;

namespace UnityEngine
{
    /// <summary>Base of the game's scripts: coroutines and Invoke by name; messages are called by reflection.</summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scheduler.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Messages.CallByName(this, methodName, value, true);
            IEnumerator routine = result as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + GetType().Name);
                return null;
            }
            return Scheduler.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Scheduler.StopCoroutine(this, routine); }

        public void StopCoroutine(string methodName) { Scheduler.StopCoroutine(this, methodName); }

        public void StopAllCoroutines() { Scheduler.StopAllCoroutines(this); }

        public void Invoke(string methodName, float time) { Scheduler.Invoke(this, methodName, time, -1f); }

        public void CancelInvoke(string methodName) { Scheduler.CancelInvoke(this, methodName); }
    }
}

// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum UnityEventCallState
    {
        Off = 0,
        RuntimeOnly = 2,
    }

    public enum PersistentListenerMode
    {
        EventDefined = 0,
        Void = 1,
        Object = 2,
        Int = 3,
        Float = 4,
        String = 5,
        Bool = 6,
    }

    /// <summary>
    /// An inspector-wired listener: a method on a target object, found by name when the event fires.
    /// Mode EventDefined passes the event's own arguments when the method takes them, else none;
    /// the other modes pass the stored argument.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public UnityEngine.Object target;
        public string methodName;
        public UnityEventCallState state = UnityEventCallState.RuntimeOnly;
        public PersistentListenerMode mode = PersistentListenerMode.EventDefined;
        public UnityEngine.Object objectArgument;
        public int intArgument;
        public float floatArgument;
        public string stringArgument;
        public bool boolArgument;

        internal object FixedArgument()
        {
            switch (mode)
            {
                case PersistentListenerMode.Object: return objectArgument;
                case PersistentListenerMode.Int: return intArgument;
                case PersistentListenerMode.Float: return floatArgument;
                case PersistentListenerMode.String: return stringArgument;
                case PersistentListenerMode.Bool: return boolArgument;
                default: return null;
            }
        }

        internal void Invoke(object[] eventArgs)
        {
            Type type = target.GetType();
            object[] args;
            MethodInfo method;
            if (mode == PersistentListenerMode.EventDefined || mode == PersistentListenerMode.Void)
            {
                method = null;
                args = null;
                if (mode == PersistentListenerMode.EventDefined && eventArgs.Length > 0)
                {
                    method = FindMethod(type, methodName, m => ParametersAccept(m, eventArgs));
                    args = eventArgs;
                }
                if (method == null)
                {
                    method = FindMethod(type, methodName, m => m.GetParameters().Length == 0);
                    args = new object[0];
                }
                if (method == null)
                {
                    method = FindMethod(type, methodName, m => Array.TrueForAll(m.GetParameters(), p => p.IsOptional));
                    if (method != null) args = Array.ConvertAll(method.GetParameters(), p => p.HasDefaultValue ? p.DefaultValue : Type.Missing);
                }
            }
            else
            {
                object argument = FixedArgument();
                args = new[] { argument };
                method = FindMethod(type, methodName, m => ParametersAccept(m, args));
            }
            if (method == null)
            {
                Debug.LogError("Persistent listener: no method " + methodName + " on " + type.Name + " with usable parameters");
                return;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static bool ParametersAccept(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                if (args[i] == null) { if (pt.IsValueType && Nullable.GetUnderlyingType(pt) == null) return false; }
                else if (!pt.IsInstanceOfType(args[i])) return false;
            }
            return true;
        }

        private static MethodInfo FindMethod(Type type, string name, Predicate<MethodInfo> accept)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && accept(m)) return m;
            return null;
        }
    }

    /// <summary>
    /// Base of all events. Persistent (inspector-wired) calls live in a serialized list, so
    /// Instantiate copies them; runtime listeners are NonSerialized and not copied (as in Unity).
    /// Invoke calls the persistent calls whose state is not Off, then the runtime listeners, in the
    /// order they were added; listeners added or removed during an Invoke take effect next time.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_RuntimeCalls;

        private List<PersistentCall> Persistent => m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>());
        private List<Delegate> Runtime => m_RuntimeCalls ?? (m_RuntimeCalls = new List<Delegate>());

        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
            if (index < 0 || index >= Persistent.Count) return; // Unity ignores out-of-range indices too
            Persistent[index].state = state;
        }

        /// <summary>Stand-in: wires a persistent call (used by the view-file loader).</summary>
        public void AddPersistentListener(UnityEngine.Object target, string methodName)
        {
            Persistent.Add(new PersistentCall { target = target, methodName = methodName });
        }

        /// <summary>Removes the runtime listeners (persistent calls stay, as in Unity).</summary>
        public void RemoveAllListeners() { Runtime.Clear(); }

        protected void AddCall(Delegate call) { if (call != null) Runtime.Add(call); }

        protected void RemoveCall(Delegate call)
        {
            if (call == null) return;
            Runtime.RemoveAll(d => d.Equals(call));
        }

        /// <summary>Persistent calls (not Off, target alive) then a snapshot of the runtime listeners.</summary>
        protected List<Delegate> PrepareInvoke(object[] eventArgs)
        {
            PersistentCall[] persistent = Persistent.ToArray();
            List<Delegate> runtime = new List<Delegate>(Runtime);
            foreach (PersistentCall call in persistent)
            {
                if (call == null || call.state == UnityEventCallState.Off) continue;
                if (call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
                call.Invoke(eventArgs);
            }
            return runtime;
        }

        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private static readonly object[] NoArgs = new object[0];

        public UnityEvent() { }

        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (Delegate d in PrepareInvoke(NoArgs)) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in PrepareInvoke(new object[] { arg0 })) ((UnityAction<T0>)d)(arg0);
        }
    }
}

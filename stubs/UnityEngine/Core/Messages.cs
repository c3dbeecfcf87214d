// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Finds and calls Unity messages (Awake, Start, Update, ...) and methods named by string,
    /// by reflection, private methods and those of base classes included. Exceptions are logged, as Unity does.</summary>
    internal static class Messages
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<MethodInfo, ParameterInfo[]> parameters = new Dictionary<MethodInfo, ParameterInfo[]>();
        static readonly object[] NoArgs = new object[0];

        static ParameterInfo[] Parameters(MethodInfo m)
        {
            lock (parameters)
            {
                if (!parameters.TryGetValue(m, out ParameterInfo[] ps)) parameters[m] = ps = m.GetParameters();
                return ps;
            }
        }

        /// <summary>The most derived method of that name taking no parameters, or one parameter (or all optional).</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
                found = null;
                for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Declared))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 0) { found = m; break; }
                        if (found == null && (ps.Length == 1 || ps[0].IsOptional)) found = m;
                    }
                    if (found != null) break;
                }
                cache[(type, name)] = found;
                return found;
            }
        }

        /// <summary>Awake/OnEnable of a ScriptableObject (private methods too); exceptions are logged.</summary>
        internal static void SendAsset(ScriptableObject so, string name)
        {
            for (Type t = so.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                if (m != null) { Invoke(so, m, null, true); return; }
            }
        }

        internal static bool Has(Component c, string name) { return Find(c.GetType(), name) != null; }

        /// <summary>Calls a message if the component defines it. Returns the method's result.</summary>
        internal static object Send(Component c, string name, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = Parameters(m);
            if (arg == null && ps.Length > 0 && !ps[0].IsOptional) return null;
            if (arg != null && ps.Length == 0) return null;
            return Invoke(c, m, arg, true);
        }

        /// <summary>Calls a method by name (Invoke, SendMessage, StartCoroutine(string)).</summary>
        internal static object CallByName(Component c, string name, object arg, bool quiet = false)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null)
            {
                if (!quiet) Debug.LogError("SendMessage " + name + " has no receiver on " + c.GetType().Name);
                return null;
            }
            return Invoke(c, m, arg, true);
        }

        internal static object Invoke(object target, MethodInfo m, object arg, bool logExceptions)
        {
            ParameterInfo[] ps = Parameters(m);
            object[] args = ps.Length == 0 ? NoArgs : new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                if (i == 0 && arg != null) args[i] = arg;
                else if (ps[i].HasDefaultValue) args[i] = ps[i].DefaultValue;
                else args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (logExceptions)
            {
                EngineHost.ReportException(e.InnerException ?? e);
                return null;
            }
        }
    }
}

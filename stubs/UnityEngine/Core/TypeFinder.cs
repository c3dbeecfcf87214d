// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Finds types by name in the loaded assemblies: the project's types first, then the engine's.</summary>
    internal static class TypeFinder
    {
        static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();
        /// <summary>Names not found, with the number of loaded assemblies then (looked up again when more load).</summary>
        static readonly Dictionary<string, int> missing = new Dictionary<string, int>();

        static bool IsSystem(Assembly a)
        {
            string n = a.GetName().Name ?? "";
            return n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard"
                || n.StartsWith("xunit") || n.StartsWith("testhost");
        }

        /// <summary>A type by full name or simple name (project types first, then UnityEngine namespaces).</summary>
        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
            lock (cache)
            {
                if (cache.TryGetValue(name, out Type cached)) return cached;
                if (missing.TryGetValue(name, out int count) && count == loaded.Length) return null;
            }
            Type found = null;
            Assembly engine = typeof(Object).Assembly;
            List<Assembly> assemblies = new List<Assembly>();
            foreach (Assembly a in loaded)
            {
                if (a != engine && !a.IsDynamic && !IsSystem(a)) assemblies.Add(a);
            }
            assemblies.Add(engine);
            foreach (Assembly a in assemblies)
            {
                found = a.GetType(name, false);
                if (found != null) break;
            }
            if (found == null)
            {
                foreach (Assembly a in assemblies)
                {
                    foreach (Type t in SafeTypes(a))
                    {
                        if (t.Name != name || t.IsGenericTypeDefinition) continue;
                        if (a == engine && !(t.Namespace ?? "").StartsWith("UnityEngine")) continue;
                        if (!t.IsPublic && !t.IsNestedPublic && a == engine) continue;
                        if (found == null || (found.Namespace != null && t.Namespace == null)) found = t;
                    }
                    if (found != null) break;
                }
            }
            lock (cache)
            {
                if (found != null) cache[name] = found;
                else missing[name] = loaded.Length;
            }
            return found;
        }

        /// <summary>The project's (non-engine) concrete Component type with that simple name, if any.</summary>
        internal static Type ProjectComponent(string simpleName)
        {
            Type t = Find(simpleName);
            if (t == null || t.Assembly == typeof(Object).Assembly || t.IsAbstract || t.IsGenericTypeDefinition) return null;
            return typeof(Component).IsAssignableFrom(t) ? t : null;
        }

        static Type[] SafeTypes(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                List<Type> ok = new List<Type>();
                foreach (Type t in e.Types) if (t != null) ok.Add(t);
                return ok.ToArray();
            }
        }
    }
}

// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of every engine object. Destroyed objects compare equal to null.</summary>
    public class Object
    {
        static int nextInstanceId = 1;

        internal readonly int instanceId = nextInstanceId++;
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && destroyed;
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // ---- destruction ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            SceneGraph.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>
        /// `allowDestroyingAssets` is ignored here, so any object goes straight to DestroyNow,
        /// unlike Unity, which refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            SceneGraph.DestroyNow(obj);
        }

        /// <summary>
        /// Empty body: the object stays where it is, unlike Unity, which moves it to a scene kept
        /// across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- cloning ----
        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false);
        }

        // ---- finding (active scene objects only, like Unity) ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectOfType(type, false); }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in SceneGraph.FindObjects(type, includeInactive)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in SceneGraph.FindObjects(typeof(T), includeInactive)) found.Add((T)o);
            return found.ToArray();
        }
    }
}

// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The scene: root objects, component lifecycle (Awake/OnEnable/Start/Update/LateUpdate/OnDisable/
    /// OnDestroy), activation, reparenting, destruction and finding.</summary>
    internal static class SceneGraph
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Component> updaters = new List<Component>();
        static readonly List<Component> lateUpdaters = new List<Component>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static bool compactNeeded;

        internal static void Register(GameObject go)
        {
            if (!go.isTemplate) roots.Add(go);
        }

        internal static void Clear()
        {
            foreach (GameObject go in AllSceneObjects(true))
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            roots.Clear();
            updaters.Clear();
            lateUpdaters.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
        }

        // ---------------------------------------------------------------- components

        internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
        {
            if (Object.IsNull(go)) throw new NullReferenceException("AddComponent on a destroyed GameObject");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + (type == null ? "null" : type.Name) + " is not a concrete Component type");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return go.transformComponent;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (required != null && go.GetComponent(required) == null) AddComponent(go, required, lifecycle);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (lifecycle && go.activeInHierarchy) ActivateComponent(c);
            return c;
        }

        /// <summary>Puts a new component on an object and registers it for Update/LateUpdate; no messages.</summary>
        internal static void Attach(GameObject go, Component c)
        {
            c.gameObjectRef = go;
            go.components.Add(c);
            if (Messages.Has(c, "Update")) updaters.Add(c);
            if (Messages.Has(c, "LateUpdate")) lateUpdaters.Add(c);
        }

        static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Messages.Send(c, "Awake");
        }

        static void Enable(Component c)
        {
            if (c.enabledSent || c.destroyed || !c.IsEnabledFlag || !c.gameObjectRef.activeInHierarchy) return;
            c.enabledSent = true;
            Messages.Send(c, "OnEnable");
            if (!c.started) pendingStart.Add(c);
        }

        static void Disable(Component c)
        {
            if (!c.enabledSent) return;
            c.enabledSent = false;
            Messages.Send(c, "OnDisable");
        }

        static void ActivateComponent(Component c)
        {
            Wake(c);
            if (c.gameObjectRef.activeInHierarchy) Enable(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || b.gameObjectRef == null || !b.gameObjectRef.activeInHierarchy) return;
            if (b.enabledFlag) { Wake(b); Enable(b); }
            else Disable(b);
        }

        /// <summary>After an activation change at <paramref name="go"/>: Awake/OnEnable for components that became
        /// active, OnDisable (and coroutines stopped) for those that became inactive. Parent first.</summary>
        internal static void RefreshActivation(GameObject go)
        {
            Transform parent = go.transformComponent.parentTransform;
            if (parent != null && !parent.gameObjectRef.activeInHierarchy && !AnyEnabledSent(go)) return;
            RefreshSubtree(go);
        }

        static bool AnyEnabledSent(GameObject go)
        {
            foreach (Component c in go.components) if (c.enabledSent) return true;
            foreach (Transform child in go.transformComponent.children) if (AnyEnabledSent(child.gameObjectRef)) return true;
            return false;
        }

        static void RefreshSubtree(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!go.activeInHierarchy) break;
                    ActivateComponent(c);
                }
            }
            else
            {
                foreach (Component c in go.components.ToArray())
                {
                    Disable(c);
                    if (c is MonoBehaviour mb) Scheduler.StopAllCoroutines(mb);
                }
            }
            foreach (Transform child in go.transformComponent.children.ToArray()) RefreshSubtree(child.gameObjectRef);
        }

        /// <summary>Lifecycle for a freshly built (cloned) tree: Awake/OnEnable per component, parent first.</summary>
        internal static void ActivateNewTree(GameObject go) { RefreshSubtree(go); }

        // ---------------------------------------------------------------- frame phases

        internal static void RunPendingStarts()
        {
            for (int round = 0; round < 100 && pendingStart.Count > 0; round++)
            {
                Component[] list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Component c in list)
                {
                    if (c.destroyed || c.started || !c.enabledSent) continue;
                    c.started = true;
                    object result = Messages.Send(c, "Start");
                    if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb)
                    {
                        Scheduler.StartCoroutine(mb, routine, "Start");
                    }
                }
            }
        }

        internal static void RunUpdate() { Run(updaters, "Update"); }

        internal static void RunLateUpdate() { Run(lateUpdaters, "LateUpdate"); }

        static void Run(List<Component> list, string message)
        {
            Component[] snapshot = list.ToArray();
            foreach (Component c in snapshot)
            {
                if (c.destroyed || !c.started || !c.enabledSent) continue;
                Messages.Send(c, message);
            }
        }

        /// <summary>Every live component of the scene (for OnApplicationQuit/Pause).</summary>
        internal static List<Component> AllComponents()
        {
            List<Component> all = new List<Component>();
            foreach (GameObject go in AllSceneObjects(true))
            {
                foreach (Component c in go.components) if (!c.destroyed) all.Add(c);
            }
            return all;
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (Component c in AllComponents())
            {
                if (!c.destroyed && c.awoken && c.gameObjectRef.activeInHierarchy) Messages.Send(c, message, arg);
            }
        }

        // ---------------------------------------------------------------- destruction

        internal static void QueueDestroy(Object obj, float t)
        {
            foreach (KeyValuePair<Object, double> entry in destroyQueue)
            {
                if (ReferenceEquals(entry.Key, obj) && t <= 0f) return;
            }
            double at = t <= 0f ? double.NegativeInfinity : Time.timeValue + t;
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, at));
        }

        internal static void ProcessDestroyQueue()
        {
            if (destroyQueue.Count > 0)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < destroyQueue.Count; i++)
                {
                    if (destroyQueue[i].Value <= Time.timeValue)
                    {
                        due.Add(destroyQueue[i].Key);
                        destroyQueue.RemoveAt(i);
                        i--;
                    }
                }
                foreach (Object o in due) DestroyNow(o);
            }
            if (compactNeeded)
            {
                compactNeeded = false;
                updaters.RemoveAll(c => c.destroyed);
                lateUpdaters.RemoveAll(c => c.destroyed);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            compactNeeded = true;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Disable(c);
                        if (c is MonoBehaviour mb) { Scheduler.StopAllCoroutines(mb); Scheduler.CancelInvoke(mb, null); }
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.awoken && !c.destroyed) Messages.Send(c, "OnDestroy");
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                }
                Detach(go.transformComponent);
                return;
            }
            if (obj is Component comp)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead");
                    return;
                }
                Disable(comp);
                if (comp is MonoBehaviour mb) { Scheduler.StopAllCoroutines(mb); Scheduler.CancelInvoke(mb, null); }
                if (comp.awoken) Messages.Send(comp, "OnDestroy");
                comp.destroyed = true;
                comp.gameObjectRef.components.Remove(comp);
                return;
            }
            // Objects that are neither a GameObject nor a Component, such as a ScriptableObject,
            // are only flagged destroyed and get no OnDestroy, unlike Unity, which sends OnDestroy
            // to a ScriptableObject being destroyed.
            obj.destroyed = true;
        }

        static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transformComponent.children) CollectTree(child.gameObjectRef, into);
        }

        static void Detach(Transform t)
        {
            if (t.parentTransform != null) t.parentTransform.children.Remove(t);
            else roots.Remove(t.gameObjectRef);
        }

        // ---------------------------------------------------------------- hierarchy

        internal static void Reparent(Transform t, Transform p, bool worldPositionStays)
        {
            if (p != null && Object.IsNull(p)) p = null;
            if (t.parentTransform == p) return;
            if (p != null && p.IsChildOf(t))
            {
                Debug.LogError("SetParent: cannot parent " + t.name + " under its own child " + p.name);
                return;
            }
            Vector3 world = t.position;
            Vector3 worldEuler = t.eulerAngles;
            Detach(t);
            GameObject go = t.gameObjectRef;
            t.parentTransform = p;
            if (p != null) p.children.Add(t);
            else
            {
                go.isTemplate = false;
                roots.Add(go);
            }
            if (worldPositionStays)
            {
                t.position = world;
                t.eulerAngles = worldEuler;
            }
            RefreshActivation(go);
        }

        internal static void SetSiblingIndex(Transform t, int index)
        {
            if (t.parentTransform == null)
            {
                GameObject go = t.gameObjectRef;
                if (!roots.Remove(go)) return;
                roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
                return;
            }
            List<Transform> list = t.parentTransform.children;
            list.Remove(t);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), t);
        }

        // ---------------------------------------------------------------- finding

        /// <summary>Scene objects depth-first from the roots in sibling order (a snapshot).</summary>
        internal static List<GameObject> AllSceneObjects(bool includeDestroyed = false)
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                if (includeDestroyed || !root.destroyed) CollectTree(root, all);
            }
            return all;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in AllSceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        internal static GameObject FindActive(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool anchored = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            string last = parts[parts.Length - 1];
            foreach (GameObject go in AllSceneObjects())
            {
                if (go.name != last || !go.activeInHierarchy) continue;
                if (parts.Length == 1 && !anchored) return go;
                Transform t = go.transformComponent;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.parentTransform;
                    if (t == null || t.gameObjectRef.name != parts[i]) { match = false; break; }
                }
                if (match && anchored && t.parentTransform != null) match = false;
                if (match) return go;
            }
            return null;
        }

        /// <summary>"A/B/C" from a root object, inactive objects included.</summary>
        internal static GameObject FindPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject root in roots)
            {
                if (root.destroyed || root.name != parts[0]) continue;
                if (parts.Length == 1) return root;
                Transform found = root.transformComponent.Find(parts[1]);
                if (found != null) return found.gameObjectRef;
            }
            return null;
        }
    }
}

// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>The host side of the stand-in engine: the frame loop, application events, input from the host,
    /// resource and save locations, and where log output goes.</summary>
    public static class EngineHost
    {
        static string resourcesRoot;
        static string savePath;

        /// <summary>Where Debug.Log/LogWarning/LogError write (default: standard output).</summary>
        public static Action<string> Log = line => Console.Out.WriteLine(line);

        /// <summary>Number of exceptions thrown by game code inside messages, coroutines and invokes since Reset
        /// (they are logged and the frame goes on, as in Unity).</summary>
        public static int ExceptionCount { get; private set; }

        /// <summary>Root folder of Resources.Load (default: the Resources folder beside the program).</summary>
        public static string ResourcesRoot
        {
            get { return resourcesRoot ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { resourcesRoot = value; Resources.ClearCache(); }
        }

        /// <summary>Application.persistentDataPath and the PlayerPrefs folder (default: ./save).</summary>
        public static string SavePath
        {
            get { return savePath ?? Path.Combine(Directory.GetCurrentDirectory(), "save"); }
            set { savePath = value; PlayerPrefs.Reset(); }
        }

        /// <summary>Root objects of the scene in sibling order (creation order unless moved).</summary>
        public static IEnumerable<GameObject> Roots
        {
            get
            {
                foreach (GameObject go in SceneGraph.roots.ToArray())
                {
                    if (!go.destroyed) yield return go;
                }
            }
        }

        /// <summary>One frame of 1/60 s: Start for new components, Update, coroutines, Invoke, LateUpdate,
        /// then the objects destroyed during the frame go.</summary>
        public static void Frame()
        {
            Time.BeginFrame();
            SceneGraph.RunPendingStarts();
            SceneGraph.RunUpdate();
            Scheduler.RunCoroutines();
            Scheduler.RunInvokes();
            SceneGraph.RunLateUpdate();
            SceneGraph.ProcessDestroyQueue();
        }

        /// <summary>Frames for that many unscaled seconds (seconds * 60 frames).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>OnApplicationQuit to every live component.</summary>
        public static void Quit() { SceneGraph.Broadcast("OnApplicationQuit", null); }

        /// <summary>Destroys every object (without messages) and clears the engine's static state: time, scene,
        /// coroutines, invokes, loaded resources, PlayerPrefs cache; ResourcesRoot and SavePath go back to their
        /// defaults (set them after Reset). Log stays.</summary>
        public static void Reset()
        {
            resourcesRoot = null;
            savePath = null;
            Scheduler.Reset();
            SceneGraph.Clear();
            Resources.ClearCache();
            PlayerPrefs.Reset();
            Time.Reset();
            PartsState.Reset();
            Application.Reset();
            ExceptionCount = 0;
        }

        /// <summary>"A/B/C" from a root object, inactive objects included.</summary>
        public static GameObject FindPath(string path) { return SceneGraph.FindPath(path); }

        /// <summary>Gives every null serialized Component/GameObject field of the object's components a blank
        /// child named after the field (Unity's default parts for UI controls).</summary>
        public static void Fill(GameObject go) { Filler.Fill(go, 0); }

        /// <summary>A tap: the object's Button (when active and interactable) and its IPointerClickHandlers.
        /// Returns false when nothing handled it.</summary>
        public static bool Click(GameObject go)
        {
            if (Object.IsNull(go)) throw new ArgumentNullException(nameof(go));
            bool handled = false;
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.pointerCurrentRaycast = new RaycastResult { gameObject = go, worldPosition = go.transform.position };
            data.pointerPress = go;
            data.pointerClick = go;
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                if (button.Press()) handled = true;
                else Debug.LogWarning("Tap on " + go.name + " ignored: the button is inactive or not interactable");
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Button || !(c is IPointerClickHandler handler)) continue;
                if (!go.activeInHierarchy || (c is Behaviour b && !b.enabled)) continue;
                handler.OnPointerClick(data);
                handled = true;
            }
            return handled;
        }

        /// <summary>A drag from one object dropped on another: OnBeginDrag, OnDrag, OnEndDrag on
        /// <paramref name="from"/>'s handlers, with pointerCurrentRaycast.gameObject = <paramref name="to"/>.</summary>
        public static void Drag(GameObject from, GameObject to)
        {
            if (Object.IsNull(from)) throw new ArgumentNullException(nameof(from));
            PointerEventData data = new PointerEventData(EventSystem.current);
            Vector3 target = Object.IsNull(to) ? from.transform.position : to.transform.position;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = to, worldPosition = target };
            data.pointerPressRaycast = new RaycastResult { gameObject = from, worldPosition = from.transform.position };
            data.pointerDrag = from;
            data.pressPosition = new Vector2(from.transform.position.x, from.transform.position.y);
            data.position = new Vector2(target.x, target.y);
            data.dragging = true;
            ExecuteEvents.Execute(from, data, ExecuteEvents.beginDragHandler);
            ExecuteEvents.Execute(from, data, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(from, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
        }

        internal static void Write(string line)
        {
            Action<string> log = Log;
            if (log != null) log(line);
        }

        /// <summary>An exception from game code: logged like Unity's console does, and counted.</summary>
        internal static void ReportException(Exception e)
        {
            ExceptionCount++;
            Write("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + GameFrames(e.StackTrace));
        }

        /// <summary>The stack trace without the reflection frames of the engine's message calls.</summary>
        static string GameFrames(string stackTrace)
        {
            if (stackTrace == null) return "";
            List<string> kept = new List<string>();
            foreach (string line in stackTrace.Split('\n'))
            {
                string trimmed = line.TrimStart();
                if (trimmed.StartsWith("at System.Reflection.") || trimmed.StartsWith("at InvokeStub_")) continue;
                kept.Add(line.TrimEnd('\r'));
            }
            return string.Join(Environment.NewLine, kept);
        }
    }
}

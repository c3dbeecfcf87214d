// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }

        public string oldName { get; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>One scene only; loading scenes is not supported headless.</summary>
    public struct Scene
    {
        public string name { get { return "Main"; } }

        public int buildIndex { get { return 0; } }

        public bool isLoaded { get { return true; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(); }

        public static int sceneCount { get { return 1; } }
    }
}

// Part of the stand-in engine for running the game's scripts headless (not Unity).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Static state of the values/UI/misc parts, cleared by EngineHost.Reset.</summary>
    internal static class PartsState
    {
        internal static void Reset()
        {
            Input.ResetKeys();
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            EventSystem.ResetStatic();
        }
    }
}

// Part of the stand-in engine for running the game's scripts headless (not Unity).
namespace UnityEngine
{
    /// <summary>Plain state; nothing is drawn.</summary>
    public class SkinnedMeshRenderer : Component
    {
    }
}

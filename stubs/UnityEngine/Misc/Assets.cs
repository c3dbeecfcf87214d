// Part of the stand-in engine for running the game's scripts headless (not Unity).

namespace UnityEngine
{
    // Art assets: blank placeholders (no pixels, sound or meshes). Resources names them after their path.

    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public class Font : Object
    {
        public Font() { }
    }

    public class Material : Object
    {
        public Material() { }
    }

    public class RuntimeAnimatorController : Object
    {
    }
}

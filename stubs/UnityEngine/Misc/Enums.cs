// Part of the stand-in engine for running the game's scripts headless (not Unity).
namespace UnityEngine
{
    public enum KeyCode
    {
        G = 103, H = 104,
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleCenter = 4,
        MiddleRight = 5,
    }

    public enum FontStyle
    {
        Normal = 0,
        Italic = 2,
    }

    public enum ForceMode
    {
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5,
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotation = 112,
    }
}

// Stand-in replacement of DOTween for running headless: callback delegate and the ease and loop enums.
namespace DG.Tweening
{
    /// <summary>A callback without arguments (OnComplete, AppendCallback).</summary>
    public delegate void TweenCallback();

    /// <summary>The ease curves the game names, plus OutQuad, the default of a tweener.</summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutSine,
        InOutSine,
        OutBack,
        OutBounce
    }

    /// <summary>How a looping tween starts its next loop.</summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }
}

namespace DG
{
}

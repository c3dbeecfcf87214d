// Stand-in replacement of DOTween for running headless: the static entry point.
namespace DG.Tweening
{
    /// <summary>Makes sequences; the tweens themselves come from the DO* shortcuts.</summary>
    public class DOTween
    {
        /// <summary>A new empty sequence; it plays from the next frame as parts are added to it.</summary>
        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            TweenRunner.Add(sequence);
            return sequence;
        }
    }
}

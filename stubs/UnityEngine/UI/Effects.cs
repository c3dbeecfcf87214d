// Part of the stand-in engine for running the game's scripts headless (not Unity).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Mesh effects as plain state (no mesh is built).</summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
    }

    public class Outline : Shadow
    {
    }
}

// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Layout components as plain state: children are not arranged (nothing is drawn; the game reads
    // and writes these values but never reads positions that a layout pass would produce).

    public interface ILayoutElement { }
    public interface ILayoutController { }
    public interface ILayoutGroup : ILayoutController { }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding ?? (m_Padding = new RectOffset()); } set { m_Padding = value; } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); } }
    }

    /// <summary>Plain state; Unity's defaults (constant pixel size, 800x600 reference).</summary>
    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight;
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;
    }
}

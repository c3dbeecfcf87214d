// Part of the stand-in engine for running the game's scripts headless (not Unity).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of drawable UI: plain state (colour, raycast target, material); nothing is drawn.</summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] protected Material m_Material;
        private float m_CanvasRendererAlpha = 1f;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public virtual Material materialForRendering => material;
        public virtual Material defaultMaterial => null;
        public virtual Texture mainTexture => null;

        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();

        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null) return c;
                }
                return null;
            }
        }

        public int depth => -1;

        /// <summary>
        /// Stand-in for the CanvasRenderer alpha that CrossFadeAlpha changes (separate from color.a, as
        /// in Unity). The fade is applied at once; nothing is drawn, so only the end value matters.
        /// </summary>
        public float CanvasRendererAlpha => m_CanvasRendererAlpha;

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { m_CanvasRendererAlpha = alpha; }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { if (useAlpha) m_CanvasRendererAlpha = targetColor.a; }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB) { if (useAlpha) m_CanvasRendererAlpha = targetColor.a; }

        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => IsActive() && raycastTarget;
    }

    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5,
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] private bool m_Maskable = true;

        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
        public bool isMaskingGraphic { get; set; }
        public MaskableGraphic.CullStateChangedEvent onCullStateChanged = new CullStateChangedEvent();

        [System.Serializable]
        public class CullStateChangedEvent : Events.UnityEvent<bool> { }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public enum OriginHorizontal { Left = 0, Right = 1 }
        public enum OriginVertical { Bottom = 0, Top = 1 }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Sprite m_OverrideSprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Type type = Type.Simple;
        public FillMethod fillMethod = FillMethod.Radial360;
        public int fillOrigin;
        public bool fillClockwise = true;
        public bool fillCenter = true;
        public bool preserveAspect;
        public bool useSpriteMesh;
        public float pixelsPerUnitMultiplier = 1f;
        public float alphaHitTestMinimumThreshold;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool hasBorder => false;
        public override Texture mainTexture => m_Sprite != null ? m_Sprite.texture : null;
        public float preferredWidth => m_Sprite != null ? m_Sprite.rect.width : 0f;
        public float preferredHeight => m_Sprite != null ? m_Sprite.rect.height : 0f;

        public override void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (m_Sprite != null && rt != null) rt.sizeDelta = m_Sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
        public override Texture mainTexture => m_Texture;
    }

    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;

        public FontStyle fontStyle = FontStyle.Normal;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public bool alignByGeometry;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        public float lineSpacing = 1f;
        public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Wrap;
        public VerticalWrapMode verticalOverflow = VerticalWrapMode.Truncate;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public override Texture mainTexture => null;

        /// <summary>Rough size of the text: half the font size per character, longest line; one font size per line.</summary>
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in StripTags(m_Text).Split('\n')) longest = System.Math.Max(longest, line.Length);
                return longest * m_FontSize * 0.5f;
            }
        }

        public virtual float preferredHeight => StripTags(m_Text).Split('\n').Length * m_FontSize * lineSpacing;

        private static string StripTags(string s) => System.Text.RegularExpressions.Regex.Replace(s ?? string.Empty, "<[^>]*>", string.Empty);
    }
}

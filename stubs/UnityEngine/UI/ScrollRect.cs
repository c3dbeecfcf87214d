// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Scroll view as plain state. Setting a normalized position moves the content by the part of it
    /// that sticks out of the viewport (top-left anchored content: vertical 1 = top, horizontal 0 =
    /// left) and fires onValueChanged when the position changes; the position read back is the one set.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : Events.UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        [SerializeField] private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { SetNormalized(value); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalized(new Vector2(m_NormalizedPosition.x, value)); }
        }

        private RectTransform ViewRect => viewport != null ? viewport : transform as RectTransform;

        private void SetNormalized(Vector2 value)
        {
            Vector2 old = m_NormalizedPosition;
            m_NormalizedPosition = value;
            if (content != null)
            {
                RectTransform view = ViewRect;
                Vector2 viewSize = view != null ? view.rect.size : Vector2.zero;
                Vector2 contentSize = content.rect.size;
                Vector2 pos = content.anchoredPosition;
                float hidden;
                hidden = contentSize.x - viewSize.x;
                if (hidden > 0f) pos.x = -value.x * hidden;
                hidden = contentSize.y - viewSize.y;
                if (hidden > 0f) pos.y = (1f - value.y) * hidden;
                content.anchoredPosition = pos;
            }
            if (horizontalScrollbar != null) horizontalScrollbar.SetValueWithoutNotify(value.x);
            if (verticalScrollbar != null) verticalScrollbar.SetValueWithoutNotify(value.y);
            if (old != value) (onValueChanged ?? (onValueChanged = new ScrollRectEvent())).Invoke(value);
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        /// <summary>Drag moves the content by the pointer delta on the enabled axes.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null || eventData == null) return;
            Vector2 d = eventData.delta;
            Vector2 pos = content.anchoredPosition;
            if (horizontal) pos.x += d.x;
            if (vertical) pos.y += d.y;
            content.anchoredPosition = pos;
        }
    }
}

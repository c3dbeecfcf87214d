// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of interactive controls: interactable flag, target graphic (the Graphic on the same object
    /// when none is set, as Unity's Awake does). IsInteractable also honours parent CanvasGroups.
    /// </summary>
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null && this != null) m_TargetGraphic = GetComponent<Graphic>();
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Button: onClick holds the inspector-wired (persistent) calls and runtime listeners. Press()
    /// invokes it only when the button is active and interactable, as a real tap would. Button does
    /// not implement IPointerClickHandler here, so a host that invokes onClick and the object's
    /// IPointerClickHandlers does not click twice.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick ?? (m_OnClick = new ButtonClickedEvent()); }
            set { m_OnClick = value; }
        }

        /// <summary>A tap: invokes onClick when the button is active and interactable; returns whether it did.</summary>
        public bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            onClick.Invoke();
            return true;
        }
    }
}

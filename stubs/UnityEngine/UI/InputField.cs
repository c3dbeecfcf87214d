// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// Input field as plain state. Setting text (clipped to characterLimit) fires onValueChanged when
    /// it changes and shows it in textComponent; the placeholder shows while the text is empty.
    /// The host types with TypeText(text): the text is replaced and onEndEdit fires, as when the player
    /// finishes editing.
    /// </summary>
    public class InputField : Selectable
    {
        public enum ContentType { Standard = 0, Password = 7 }
        public enum LineType { SingleLine = 0 }
        public enum InputType { Standard = 0, Password = 2 }

        [Serializable]
        public class SubmitEvent : Events.UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : Events.UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public ContentType contentType = ContentType.Standard;
        public LineType lineType = LineType.SingleLine;
        public InputType inputType = InputType.Standard;
        public bool readOnly;
        public char asteriskChar = '*';

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; Refresh(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; Refresh(); } }
        public bool multiLine => lineType != LineType.SingleLine;
        public int caretPosition { get; set; }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit ?? (m_OnEndEdit = new SubmitEvent()); } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new OnChangeEvent()); } set { m_OnValueChanged = value; } }

        public string text
        {
            get { return m_Text ?? string.Empty; }
            set { SetText(value, true); }
        }

        protected void SetText(string value, bool sendCallback)
        {
            string v = value ?? string.Empty;
            if (!multiLine) v = v.Replace("\n", "").Replace("\r", "");
            if (v == m_Text) { Refresh(); return; }
            m_Text = v;
            caretPosition = v.Length;
            Refresh();
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        private void Refresh()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = contentType == ContentType.Password || inputType == InputType.Password ? new string(asteriskChar, (m_Text ?? "").Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        /// <summary>
        /// Stand-in (host): the player types text into the field and finishes editing. Ignored when the
        /// field is inactive, not interactable or read-only; otherwise the text is replaced
        /// (onValueChanged when it changes), then onEndEdit fires with the final text.
        /// </summary>
        public bool TypeText(string input)
        {
            if (!IsActive() || !IsInteractable() || readOnly) return false;
            SetText(input, true);
            onEndEdit.Invoke(text);
            return true;
        }
    }
}

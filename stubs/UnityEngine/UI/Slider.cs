// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// Slider: value is kept within [0, maxValue] and
    /// onValueChanged fires when it changes, also when a new max moves it.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : Events.UnityEvent<float> { }

        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;

        /// <summary>
        /// The stub only stores fillRect and handleRect and never moves them, unlike Unity, whose
        /// Slider repositions both when its value changes.
        /// </summary>
        public RectTransform fillRect;
        public RectTransform handleRect;
        public SliderEvent onValueChanged = new SliderEvent();

        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value, true); } } }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            if (sendCallback) (onValueChanged ?? (onValueChanged = new SliderEvent())).Invoke(newValue);
        }

        private float ClampValue(float input)
        {
            return Mathf.Clamp(input, Math.Min(0f, m_MaxValue), Math.Max(0f, m_MaxValue));
        }
    }

    /// <summary>Scrollbar: value in [0,1], onValueChanged fires on change.</summary>
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : Events.UnityEvent<float> { }

        [SerializeField] private float m_Value;

        /// <summary>
        /// The stub never moves handleRect, unlike Unity, whose Scrollbar repositions it when its
        /// value changes.
        /// </summary>
        public RectTransform handleRect;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        private void Set(float input, bool sendCallback)
        {
            float old = value;
            m_Value = Mathf.Clamp01(input);
            if (sendCallback && old != value) (onValueChanged ?? (onValueChanged = new ScrollEvent())).Invoke(value);
        }
    }
}

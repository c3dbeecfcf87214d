// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// Slider: value is kept within [minValue, maxValue] (whole numbers if wholeNumbers) and
    /// onValueChanged fires when it changes, also when a new min/max moves it.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : Events.UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;

        public RectTransform fillRect;
        public RectTransform handleRect;
        public SliderEvent onValueChanged = new SliderEvent();

        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value, true); } } }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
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
            float lo = Math.Min(m_MinValue, m_MaxValue), hi = Math.Max(m_MinValue, m_MaxValue);
            float v = Mathf.Clamp(input, lo, hi);
            if (m_WholeNumbers) v = Mathf.Round(v);
            return v;
        }
    }

    /// <summary>Scrollbar: value in [0,1] (stepped if numberOfSteps &gt; 1), onValueChanged fires on change.</summary>
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : Events.UnityEvent<float> { }

        [SerializeField] private float m_Value;
        [SerializeField] private int m_NumberOfSteps;

        public RectTransform handleRect;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return v;
            }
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

// Stand-in for the Unity engine (UnityEngine.UI): texts, images, buttons and sliders (plain records, no drawing).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public bool supportRichText = true;
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1f;
        public Sprite sprite;
        public bool preserveAspect;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Math.Min(1f, Math.Max(0f, value)); } }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // Stand-in only: a click, heard only while the button is interactable, enabled and active.
        public void Click() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }

    // value stays within [minValue, maxValue] (rounded when wholeNumbers); a change raises onValueChanged.
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float m_Min, m_Max = 1f, m_Value;
        bool m_WholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return m_Min; } set { m_Min = value; Set(m_Value, true); } }
        public float maxValue { get { return m_Max; } set { m_Max = value; Set(m_Value, true); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
        public float value { get { return m_Value; } set { Set(value, true); } }
        public float normalizedValue
        {
            get { return m_Max == m_Min ? 0f : (m_Value - m_Min) / (m_Max - m_Min); }
            set { this.value = m_Min + (m_Max - m_Min) * value; }
        }
        public void SetValueWithoutNotify(float input) { Set(input, false); }

        void Set(float input, bool notify)
        {
            float v = Math.Min(Math.Max(input, Math.Min(m_Min, m_Max)), Math.Max(m_Min, m_Max));
            if (m_WholeNumbers) v = (float)Math.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }
}

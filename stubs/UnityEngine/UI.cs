// Stand-in for the Unity engine (UnityEngine.UI): texts, images, buttons and sliders (plain records, no drawing).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // Stand-in only: a click, heard only while the button is interactable, enabled and active.
        public void Click() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }

    // value stays within [0, maxValue]; a change raises onValueChanged.
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float m_Max = 1f, m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float maxValue { set { m_Max = value; Set(m_Value); } }
        public float value { get { return m_Value; } set { Set(value); } }

        void Set(float input)
        {
            float v = Math.Min(Math.Max(input, Math.Min(0f, m_Max)), Math.Max(0f, m_Max));
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}

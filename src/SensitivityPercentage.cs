/*
 * Shows a slider's value as a whole percentage in the Text on the same object. The text is set
 * once in Start and again on every value change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SensitivityPercentage : MonoBehaviour {
    Text text;
    public Slider m_Slider;
    // Use this for initialization
    void Start () {
        text = GetComponent<Text>();
        PercentageUpdate();
        m_Slider.onValueChanged.AddListener((value) =>
        {
            PercentageUpdate();
        });
    }

    private void PercentageUpdate()
    {
        // Scales by 10 and truncates, so a value of 7.45 shows as 74%.
        text.text = ((int)(m_Slider.value * 10)).ToString() + "%";
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled, shows the frame rate (smoothed over about ten frames of real time) in m_Text,
/// and hides the text while disabled.
/// </summary>
public class FPSDisplay : MonoBehaviour
{
    public Text m_Text;

    private float m_FrameTime;
    private float m_LastTime;

    void OnEnable()
    {
        m_LastTime = Time.realtimeSinceStartup;
        m_FrameTime = 0f;
        Show(true);
    }

    void OnDisable()
    {
        Show(false);
    }

    void Show(bool on)
    {
        if (m_Text)
        {
            m_Text.gameObject.SetActive(on);
        }
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        m_FrameTime += (now - m_LastTime - m_FrameTime) * 0.1f;
        m_LastTime = now;

        if (m_Text && m_FrameTime > 0f)
        {
            m_Text.text = string.Format("{0:0.0} ms ({1:0.} fps)", m_FrameTime * 1000f, 1f / m_FrameTime);
        }
    }
}

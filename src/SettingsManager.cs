/*
 * Drives the settings popup. While enabled it is registered with BackButton and the camera touch
 * area is hidden. On disable it unregisters and, in the Menu scene only, resumes time unless Rate
 * Us was pressed and shows the touch area again. Closing the popup reopens the pause canvas in
 * level scenes, and a two-image toggle switches the LaunchController's FPS display.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour, IPopup
{

    public bool m_RateUsClicked;
    public GameObject m_CameraMoveTouch;
    public GameObject MyPauseCanvas;
    public Text m_SettingsText;
    public Text m_FpsText;

    /// <summary>
    /// The two images always show opposite sprites: when on, left gets the on sprite and right the
    /// off sprite, and when off they swap.
    /// </summary>
    [System.Serializable]
    public struct ToggleButton
    {
        [SerializeField] private bool on;
        [SerializeField] private Image left;
        [SerializeField] private Image right;
        [SerializeField] private Sprite onSprite;
        [SerializeField] private Sprite offSprite;
        public bool On { get { return on; } }

        /// <summary>
        /// Starts in the off state whatever the serialized on field holds.
        /// </summary>
        public void Initialize ()
        {
            TurnOn(false);
        }

        public void Press ()
        {
            TurnOn(!on);
        }

        public void TurnOn(bool value)
        {
            on = value;
            left.sprite = on ? onSprite : offSprite;
            right.sprite = on ? offSprite : onSprite;
        }
    }

    [SerializeField] private ToggleButton toggleButton;

    // Use this for initialization
    void Start () {
        toggleButton.Initialize();
    }

    void OnEnable()
    {
        BackButton.AddPopup(this);
        m_RateUsClicked = false;
        m_CameraMoveTouch.SetActive(false);
    }

    void OnDisable()
    {
        BackButton.RemovePopup(this);
        // Only the Menu scene resumes time and restores the touch area here; in other scenes both
        // are left as they are.
        if (SceneManagement.MenuIndex != SceneManagement.Index)
        {
            return;
        }
        // A pressed Rate Us keeps time paused when the popup closes.
        if (Time.timeScale == 0 && !m_RateUsClicked)
        {
            Time.timeScale = 1;
        }
        m_CameraMoveTouch.SetActive(true);
    }

    public void RemovePopup()
    {
        CloseButtonClicked();
    }

    public void RateUsClicked()
    {
        m_RateUsClicked = true;
    }

    public void CloseButtonClicked()
    {
        gameObject.SetActive( false );
        // Shown in level scenes and hidden everywhere else.
        MyPauseCanvas.SetActive( SceneManagement.IsLevel );
    }

    public void ToggleFPS()
    {
        var launchController = Locator.Get<LaunchController>();
        if (!launchController)
        {
            return;
        }

        var fpsDisplay = launchController.GetComponent<FPSDisplay>();
        if (!fpsDisplay)
        {
            return;
        }
        // The toggle flips only once an FPSDisplay has been found, which keeps its state in step
        // with the component's enabled flag.
        toggleButton.Press();
        fpsDisplay.enabled = toggleButton.On;
    }
}

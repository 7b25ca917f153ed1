using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level HUD's buttons, panels and bars. The ammo and armor texts belong to
/// UIInformationManager; the bars here show the clip and the armor as fractions of their maximum.
/// </summary>
public class UIManager : MonoBehaviour
{
    public EarnAmmoScript m_EarnAmmoButton;
    public GameObject nightVisionGoggles;
    public GameObject crouchButton;
    public GameObject ArmorUIBar;
    public GameObject rateUsGameObject;
    public GameObject m_InvulnerabilityPanel;
    public Slider m_AmmoBar;
    public Slider m_ArmorBar;
    public SceneLoader Loader;

    /// <summary>
    /// Revive ads shown in this level (none for players with NoAds or IAPLife).
    /// </summary>
    public int AdsCount;

    /// <summary>
    /// Shows how full the clip is. The "AMMO: left/reserve" text is written by the weapon itself.
    /// </summary>
    public void SetAmmo(int left, int perClip)
    {
        if (m_AmmoBar)
        {
            m_AmmoBar.value = perClip > 0 ? (float)left / perClip : 0f;
        }
    }

    public void SetArmor(float value, float max)
    {
        if (m_ArmorBar)
        {
            m_ArmorBar.value = max > 0f ? value / max : 0f;
        }
    }

    public void SetInvulnerabilityPanelStatus(bool status)
    {
        if (m_InvulnerabilityPanel)
        {
            m_InvulnerabilityPanel.SetActive(status);
        }
    }

    /// <summary>
    /// Loads a scene through the loading screen when the scene's UIManager has one, directly
    /// otherwise. Time is resumed so the new scene does not start paused.
    /// </summary>
    public static void LoadScene(string sceneName)
    {
        Time.timeScale = 1f;
        UIManager manager = Locator.Get<UIManager>();
        if (manager && manager.Loader)
        {
            manager.Loader.LoadAsync(sceneName);
        }
        else
        {
            SceneManagement.Load(sceneName);
        }
    }
}

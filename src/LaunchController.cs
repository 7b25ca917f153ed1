using UnityEngine;

/// <summary>
/// Made in the first scene and kept across scenes; the first one made stays and later copies
/// remove themselves. Holds the purchases and the level count. FPSDisplay sits beside it.
/// </summary>
public class LaunchController : MonoBehaviour
{
    // In-app purchases: ammo refills without ads, no ads at all, revives without ads. Nothing in
    // this project sells them, so they stay false unless set.
    public bool IAPAmmo;
    public bool NoAds;
    public bool IAPLife;

    // Levels are Level1 to Level9: SceneManagement.LevelIndex reads a single digit.
    public int levelCount = 9;

    void Awake()
    {
        LaunchController first = Locator.Get<LaunchController>();
        if (first && first != this)
        {
            Destroy(gameObject);
            return;
        }

        Locator.Add(this, true);
        DontDestroyOnLoad(gameObject);
    }
}

/*
 * Runs the save-me prompt shown when the player dies or falls. Once the panel has been enabled for
 * one real-time second, SaveLife revives the player at full health with an optional
 * invulnerability timer, and for players without NoAds or IAPLife it also shows a death ad and
 * raises the ad counters. DontSave instead ends the run and loads another scene. OnEnable clears
 * the ask flag and starts SafeGuard, so both buttons do nothing until that coroutine sets it.
 * FallingDown must be called before SaveLife for the player to be sent back to the start, and
 * SaveLife clears that flag after using it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class SaveLifeScript : MonoBehaviour {

	/// <summary>
	/// Gate for both buttons. It is false each time the panel is enabled, and SafeGuard sets it
	/// true one unscaled second later, so a tap carried over from gameplay cannot pick an option.
	/// </summary>
	bool ask = false;
	FPSPlayer player;
    private LaunchController mLaunchController;    
    [SerializeField] private UIManager UI;
    
    /// <summary>
    /// Seconds of invulnerability after a revive; 0 skips the timer. Start overwrites the inspector
    /// value when BalanceCentral exists.
    /// </summary>
    [Range(0, 20)]
    public int invulnerabilityShieldDuration = 3;

    [SerializeField] private Text saveText;
    
    public bool m_FellDown;
    // Use this for initialization
    private void Start () 
    {
        UI = Locator.Get<UIManager>();
        mLaunchController = Locator.Get<LaunchController>();
        if (mLaunchController)
        {
            if (mLaunchController.NoAds || mLaunchController.IAPLife)
            {
                saveText.text = "Continue for free!";
            }
        }

        if (BalanceCentral.instance != null)
        {
            invulnerabilityShieldDuration = BalanceCentral.instance.GetInvulnerabilityDuration();
        }
    }

    /// <summary>
    /// On the first activation OnEnable runs before Start, so mLaunchController is still unset here
    /// and Start sets the label. On later enables the label is set here and the player is looked up
    /// again.
    /// </summary>
    void OnEnable () {
        player = Locator.Get<FPSPlayer>();
		ask = false;
		StartCoroutine(SafeGuard());
        if (mLaunchController)
        {
            if (mLaunchController.NoAds || mLaunchController.IAPLife)
            {
                saveText.text = "Continue for free!";
            }
        }
    }

	/// <summary>
	/// Does nothing until SafeGuard has set ask. The steps run in this order: analytics, an
	/// optional return to start, camera, heal, shield, ad, and finally hiding the panel and
	/// restoring time.
	/// </summary>
	public void SaveLife ()
    {
        if (ask) 
		{
            if (!mLaunchController.IAPLife && !mLaunchController.NoAds)
            {
                AnalyticsManager.Instance.IncrementDeathWatches();
                AnalyticsManager.Instance.SendOffDeathVideos();
            }
            if (m_FellDown)
            {
                player.ReturnToStart();
                m_FellDown = false;
            }

            player.ReenableCamera();
			// Heals by the gap to 100, so a player at 35 hit points is healed by 65 and ends at
			// 100.
			player.HealPlayer(100 - player.hitPoints);
            if (invulnerabilityShieldDuration > 0)
            {
                player.setInvencibilityTimer(invulnerabilityShieldDuration);
            }

            // Fetched again in case Start ran before LaunchController was registered with Locator.
            if (!mLaunchController)
            {
                mLaunchController = Locator.Get<LaunchController>();
            }
            // The ad and its counters, UI.AdsCount too, run only for players without NoAds or IAPLife.
            if (mLaunchController && !mLaunchController.NoAds && !mLaunchController.IAPLife)
            {
                AdCentral.ShowAd("Ad5Death");
                if (FindObjectOfType<LevelAnalytics>())
                {
                    FindObjectOfType<LevelAnalytics>().deathAds += 1;
                }
                if (ABTest_AdCounter.instance != null)
                {
                    ABTest_AdCounter.instance.IncreaseAdCounter();
                    ABTest_AdCounter.instance.AdShownEvent(string.Empty, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "Save me button");
                }
                if (ABTest_Level1Measurements.instance != null)
                {
                    ABTest_Level1Measurements.instance.Level1AdsCount("Save me button");
                }
                UI.AdsCount += 1;
            }
            gameObject.SetActive(false);
            // Resets the time scale to 1 so gameplay resumes once the panel is hidden.
            Time.timeScale = 1;
        }
	}

	/// <summary>
	/// Time is restored and the invulnerability panel hidden before Die starts a scene load, and
	/// then the panel hides itself.
	/// </summary>
	public void DontSave ()
    {
		if (ask) 
		{
            Time.timeScale = 1;
            UI.SetInvulnerabilityPanelStatus(false);
            Die();
			gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Sends Die to the player without requiring a receiver, then calls PowerUp.NoPowerUp and
    /// checks GetNoPowerUp. When that reports true, PlayerDied is recorded and the game loads Menu
    /// for scenes whose name contains Horde and LevelSelect otherwise. When it reports false,
    /// PowerUp.Reset runs and the current scene reloads by build index.
    /// </summary>
    private void Die()
    {
        player.SendMessage("Die", SendMessageOptions.DontRequireReceiver);
        PowerUp.NoPowerUp();
        if (PowerUp.GetNoPowerUp())
        {
            PowerUp.PlayerDied();
            if (SceneManagement.Name.Contains("Horde"))
            {
                SceneManagement.Load("Menu");
            }
            else
            {
                SceneManagement.Load("LevelSelect");
            }
        }
        else
        {
            PowerUp.Reset();
            SceneManagement.Load(SceneManagement.Index);
        }
    }

    /// <summary>
    /// Waits on Time.realtimeSinceStartup rather than scaled time, so the one-second delay still
    /// passes while Time.timeScale is 0.
    /// </summary>
    IEnumerator SafeGuard () {
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup < startTime+1)
				yield return null;
		ask = true;
	}
    public void FallingDown()
    {
        m_FellDown = true;
    }
}

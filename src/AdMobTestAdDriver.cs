/*
 * Drives an ad test screen: it registers as the AdMobAdNetwork client, keeps both ad buttons
 * disabled until a matching loaded event arrives, and turns events into button labels and a reward
 * panel. The show methods only forward to the network; the next load, failure or close event
 * updates the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GoogleMobileAds.Api;

public class AdMobTestAdDriver : MonoBehaviour, AdMobEventClient {

    public Button rewardedAdButton;
    public Text rewardedButtonText;

    public Button interstitialAdButton;
    public Text interstitialAdText;

    public GameObject rewardedObject;
    public Text rewardedText;


    // Use this for initialization
    void Start()
    {
        rewardedButtonText.text = "Fetching rewarded ad";
        rewardedAdButton.interactable = false;
        if (AdMobAdNetwork.gameUsesInterstitials == false)
        {
            interstitialAdText.text = "Game does not use interstitials";
        }
        else
        {
            interstitialAdText.text = "Fetching interstitial ad";
        }
        // Placed after the fetching labels so that, when the network is not ready, the status name
        // such as NoAdsOnThisPlatform overwrites them.
        if (AdMobAdNetwork.initStatus != AdInitStatus.Initialized)
        {
            rewardedButtonText.text = AdMobAdNetwork.initStatus.ToString();
            interstitialAdText.text = AdMobAdNetwork.initStatus.ToString();
        }
        interstitialAdButton.interactable = false;

        rewardedObject.SetActive(false);

        // Takes over the single client slot, so a client registered earlier, such as the analytics
        // tracker in AdCentral, stops getting events and the network logs an error.
        AdMobAdNetwork.SetClient(this);
    }

    public void OnAdMobEvent(AdMobAdEvent eventType, System.EventArgs args)
    {
        Debug.LogFormat("AdMobAdEvent.{0}", eventType);

        switch (eventType)
        {
            case AdMobAdEvent.RewardedAdLoaded:
                rewardedButtonText.text = string.Format("Watch rewarded ad from {0}", AdMobAdNetwork.RewardedVideoSource());
                rewardedAdButton.interactable = true;
                break;

            case AdMobAdEvent.RewardedAdFailedToLoad:
                rewardedButtonText.text = string.Format("Rewarded ad failed to load. Reason: {0}. Fetching new one.", (args as AdFailedToLoadEventArgs).Message);
                rewardedAdButton.interactable = false;
                break;

            // RewardedVideoSource still names the closed ad here, because the network refetches
            // only after notifying the client.
            case AdMobAdEvent.RewardedAdClosed:
                rewardedButtonText.text = string.Format("Ad was from {0}. Fetching new rewarded ad", AdMobAdNetwork.RewardedVideoSource());
                rewardedAdButton.interactable = false;
                break;

                // The args are the plugin's Reward for this event; nothing in this class hides the
                // panel again afterwards.
                case AdMobAdEvent.RewardUser:
                Reward reward = args as Reward;
                rewardedText.text = string.Format("You've earned {0} {1}!", reward.Amount, reward.Type);
                rewardedObject.SetActive(true);
                break;

            case AdMobAdEvent.InterstitialAdLoaded:
                interstitialAdText.text = string.Format("Watch interstitial ad from {0}", AdMobAdNetwork.InterstitialAdSource());
                interstitialAdButton.interactable = true;
                break;

            case AdMobAdEvent.InterstitialAdFailedToLoad:
                interstitialAdText.text = string.Format("Interstitial failed to load. Reason: {0}. Fetching new one.", (args as AdFailedToLoadEventArgs).Message);
                interstitialAdButton.interactable = false;
                break;

            case AdMobAdEvent.InterstitialAdClosed:
                interstitialAdText.text = string.Format("Ad was from {0}. Fetching new interstitial", AdMobAdNetwork.InterstitialAdSource());
                interstitialAdButton.interactable = false;
                break;

        }
    }

    /// <summary>
    /// Return value ignored; if nothing is loaded the call only logs when enabled, and the UI stays
    /// as it is.
    /// </summary>
    public void ShowRewardedAd()
    {
        AdMobAdNetwork.ShowRewardedVideo();
    }

    public void ShowInterstitialAd()
    {
        AdMobAdNetwork.ShowInterstitial();
    }

}

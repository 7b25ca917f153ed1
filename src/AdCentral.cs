using GoogleMobileAds.Api;
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// All advertising client calls are here
/// 
/// - maps our game placement ids to each advertising service id
/// - supplies extra info for analytics, like session count
/// 
///  Customize the enum IDs with the placement names you want to use in your game.
///  Connect to the Advertising Network by adding corresponding keys in AdMobSettings
/// 
/// </summary>
public static class AdCentral
{
    /// <summary>
    /// PlaceMentID for all ad channels. >>>>Use to reference placements in the project<<<<
    /// </summary>

    public static string[] AdPlacements = new string[] {
        "Ad1Launch",
        "Ad2FreeGame",
        "Ad3MoreGame",
        "Ad4Trailers",
        "Ad5Death",
        "Ad6PowerUp"
    };

    /// <summary>
    /// Parallel to AdPlacements: entry i says whether placement i prefers a rewarded video. Both
    /// arrays must keep the same order and length.
    /// </summary>
    public static bool[] AdIsIncentivized = new bool[] {
        true, //"Ad1Launch",
        false, //"Ad2FreeGame",
        false, //"Ad3MoreGame",
        false, //"Ad4Trailers",
        true, //"Ad5Death",
        true, //"Ad6PowerUp"
    };

    /// <summary>
    /// Enum order matches AdPlacements, so (int)AdPlacementID.Ad5Death is 4, the index of
    /// "Ad5Death".
    /// </summary>
    public enum AdPlacementID
    {
        Ad1Launch,
        Ad2FreeGame,
        Ad3MoreGame,
        Ad4Trailers,
        Ad5Death,
        Ad6PowerUp
    };

    public static string bundleId 
    {
        get {
            return Application.identifier;
        }
    }
    
    /// <summary>
    /// The constructor registers this tracker as the network's only event client. A later SetClient
    /// call, such as the test screen's, replaces it.
    /// </summary>
    static AdMobAnalyticsTracker nstracker = new AdMobAnalyticsTracker();

    /// <summary>
    /// ShowAd
    ///
    /// Set an AdPlacementID from the dropdown 
    ///
    /// Will show FullScreen or RewardedVideos
    ///    based on whether the placement selected is incentivized 
    /// </summary>
    ///

    public static void ShowAd(string adPlacement)
    {
        // differentiate incentivized
        bool ad_is_incentivized = false;

        // The name must match an AdPlacements entry exactly, case included. Its index also selects
        // the AdIsIncentivized flag.
        int adPlacementIndex = IndexOfAdPlacement(adPlacement);
        ad_is_incentivized = AdIsIncentivized[adPlacementIndex];

        // try to show rewarded video first
        if (ad_is_incentivized && AdMobAdNetwork.IsRewardedVideoReady())
        {
            // The start is tracked before the ad is shown, so the reward and close callbacks find
            // this placement's data already in place.
            nstracker.InvokingVideo(adPlacement, true);
            AdMobAdNetwork.ShowRewardedVideo();
        }
        else // otherwise show interstitial
        {
            // Non-incentivized placements, and incentivized ones with no rewarded video loaded,
            // fall back to an interstitial tracked with rewarded = false.
            nstracker.InvokingVideo(adPlacement, false);
            AdMobAdNetwork.ShowInterstitial();
        }
        return;
    }

    // retreve string index of ads
    public static int IndexOfAdPlacement(string placementName)
    {
        // Returns -1 when the name is not in AdPlacements.
        return Array.IndexOf(AdPlacements, placementName);
    }

    /// <summary>
    /// Ad Analytics Reporting to UnityAnalytics service each time we show an ad
    /// This provides reporting on the performance of each ad placement.
    /// This is desired because not all placements all alike and some are more valueable
    /// than others, and you will want to know so you can make better game design decisions.
    /// </summary>
    ///

    public class AdMobAnalyticsTracker : AdMobEventClient
    {
        string current_placement_id;
        int ad_this_session;
        bool rewarded_video_completed;

        // Local event data
        private Dictionary<string, object> eventData = new Dictionary<string, object>();


        public AdMobAnalyticsTracker()
        {
            AdMobAdNetwork.SetClient(this);
        }

        public void InvokingVideo(string placementId, bool rewarded)
        {
            // Counts shows since this tracker was created, so the first ad of a run reports
            // ad_this_session = 1.
            ad_this_session++;
            data(placementId, rewarded);

            // Reset on every show so a reward from an earlier ad cannot turn this ad's close into
            // ad_complete.
            rewarded_video_completed = false;
            track("ad_start");
        }


        public void OnAdMobEvent(AdMobAdEvent eventType, EventArgs args)
        {
            switch (eventType)
            {

                        // The close handler reads this flag, so a reward reported before the close
                        // marks the ad complete.
                        case AdMobAdEvent.RewardUser:
                    rewarded_video_completed = true;
                break;

                        case AdMobAdEvent.RewardedAdLeavingApplication:
                case AdMobAdEvent.InterstitialAdLeftApplication:
                    track("post_ad_action");
                break;
                
                // A rewarded ad closed without a RewardUser event counts as skipped.
                case AdMobAdEvent.RewardedAdClosed:
                    if (rewarded_video_completed) {
                        track("ad_complete");
                    }else{
                        track("ad_skip");
                    }
                break;

                // Interstitials have no reward signal, so every close counts as complete.
                case AdMobAdEvent.InterstitialAdClosed:
                    track("ad_complete");
                break;

                case AdMobAdEvent.RewardedAdFailedToLoad:
                    case AdMobAdEvent.InterstitialAdFailedToLoad:
                    // Both failure events carry AdFailedToLoadEventArgs, passed on by the
                    // network's failure handlers.
                    string message = (args as GoogleMobileAds.Api.AdFailedToLoadEventArgs).Message;
                    track("ad_failed_to_load", "reason", message);
                    
                break;
            }
        }


        // Analytics Framework
        void data(string placement_id, bool rewarded)
        {
            // Rebuilt on each show. Later events, including auto-fetch load failures, reuse this
            // data and so report the most recent show's placement.
            eventData.Clear();
            eventData.Add("rewarded", rewarded);
            eventData.Add("network", AdMobAdNetwork.RewardedVideoSource().ToString() );
            eventData.Add("placement_id", placement_id);
            eventData.Add("ad_this_session", ad_this_session);
            eventData.Add("App Version", Application.version);
        }


        void track(string name)
        {
            Analytics.CustomEvent(name, eventData);
        }


        /// <summary>
        /// The extra key is added for this one event and removed afterwards so it does not leak
        /// into later events. Add throws if the key already exists.
        /// </summary>
        void track(string name, string key, object value)
        {
            eventData.Add(key, value);
            Analytics.CustomEvent(name, eventData);
            eventData.Remove(key);
        }


    }
    

}

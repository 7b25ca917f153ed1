// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): plain, only what src/ calls; ads load on a later frame and show at once.
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api.Mediation;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        internal static string s_NextLoadError;
        internal static bool s_SkipNextReward, s_ClickNextAd;

        /// <summary>Host only (not SDK API): every ad request the game made, with its ad unit id, oldest first.</summary>
        public static readonly List<(string adUnitId, AdRequest request)> Requests = new List<(string adUnitId, AdRequest request)>();

        /// <summary>Each call starts a fresh session: the host's Reset re-runs the game's start-up, and the rewarded singleton must not keep the last run's listeners.</summary>
        public static void Initialize(string appId)
        {
            Debug.LogFormat("[GoogleMobileAds] Initialize({0})", appId);
            RewardBasedVideoAd.s_Instance = null;
        }

        /// <summary>Host only (not SDK API): the next load to answer, of any ad, fails with this message.</summary>
        public static void FailNextLoad(string message)
        {
            s_NextLoadError = message;
        }

        /// <summary>Host only (not SDK API): the user closes the next rewarded ad shown before its reward.</summary>
        public static void SkipNextReward()
        {
            s_SkipNextReward = true;
        }

        /// <summary>Host only (not SDK API): the user clicks the next ad shown, leaving the app before it closes.</summary>
        public static void ClickNextAd()
        {
            s_ClickNextAd = true;
        }

        /// <summary>Host only (not SDK API): clears the requests and the pending host choices.</summary>
        static void HostReset()
        {
            s_NextLoadError = null;
            s_SkipNextReward = s_ClickNextAd = false;
            Requests.Clear();
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdRequest
    {
        public List<string> Keywords = new List<string>();
        public List<MediationExtras> MediationExtras = new List<MediationExtras>();

        public class Builder
        {
            readonly AdRequest m_Request = new AdRequest();
            public Builder AddKeyword(string keyword) { m_Request.Keywords.Add(keyword); return this; }
            public Builder AddMediationExtras(MediationExtras extras) { m_Request.MediationExtras.Add(extras); return this; }
            public AdRequest Build() { return m_Request; }
        }
    }

    /// <summary>What rewarded and interstitial ads share: one load answered a frame later, and a show.</summary>
    public abstract class FullScreenAd
    {
        public const string AdapterClassName = "com.google.ads.mediation.admob.AdMobAdapter";
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        bool m_Loaded;

        public bool IsLoaded() { return m_Loaded; }
        public string MediationAdapterClassName() { return AdapterClassName; }

        protected void Load(string adUnitId, AdRequest request)
        {
            m_Loaded = false;
            MobileAds.Requests.Add((adUnitId, request));
            AdCallbackRunner.Later(() =>
            {
                string error = MobileAds.s_NextLoadError;
                MobileAds.s_NextLoadError = null;
                if (error == null && string.IsNullOrEmpty(adUnitId)) error = "Invalid request: no ad unit id";
                m_Loaded = error == null;
                if (m_Loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
                else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error });
            });
        }

        /// <summary>Opening, (started, rewarded,) closed, in that order; the ad is used up.</summary>
        public void Show()
        {
            if (!m_Loaded) return;
            m_Loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            WhileShowing();
            if (MobileAds.s_ClickNextAd) { MobileAds.s_ClickNextAd = false; OnAdLeavingApplication?.Invoke(this, EventArgs.Empty); }
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void WhileShowing() { }
    }

    public class InterstitialAd : FullScreenAd
    {
        readonly string m_AdUnitId;
        public InterstitialAd(string adUnitId) { m_AdUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { Load(m_AdUnitId, request); }
        // The stand-in holds no native ad to release.
        public void Destroy() { }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        internal static RewardBasedVideoAd s_Instance;
        public static RewardBasedVideoAd Instance { get { return s_Instance ?? (s_Instance = new RewardBasedVideoAd()); } }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) { Load(adUnitId, request); }

        protected override void WhileShowing()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            if (MobileAds.s_SkipNextReward) { MobileAds.s_SkipNextReward = false; return; }
            // Google's sample rewarded test ad pays 10 coins.
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 10 });
        }
    }

    /// <summary>Hidden object that answers the SDK's callbacks on a later frame, as the real SDK does; made again if destroyed.</summary>
    internal class AdCallbackRunner : MonoBehaviour
    {
        static AdCallbackRunner s_Runner;

        internal static void Later(Action action)
        {
            if (s_Runner == null)
            {
                var go = new GameObject("AdCallbackRunner");
                DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<AdCallbackRunner>();
            }
            s_Runner.StartCoroutine(NextFrame(action));
        }

        static IEnumerator NextFrame(Action action)
        {
            yield return null;
            action();
        }
    }
}

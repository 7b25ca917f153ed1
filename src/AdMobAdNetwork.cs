/*
 * Wraps the Google Mobile Ads plugin as one static front end for a rewarded video and an
 * interstitial. Initialize picks the Android or iOS settings, starts the SDK, adds mediation
 * extras and, with autofetch on, requests both ads. Every fetch and show returns early while
 * perPlatformSettings is null, so a missing platform or key turns the class into no-ops. Plugin
 * callbacks record the mediation source, log, forward an AdMobAdEvent to the single registered
 * client and, on close or failed load, start the next fetch when autofetch is set. Callers check
 * IsRewardedVideoReady or IsInterstitialAdReady before showing; the show methods return false when
 * nothing is loaded.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System.Collections.Generic;
using GoogleMobileAds.Api.Mediation;
using GoogleMobileAds.Api.Mediation.AppLovin;
using GoogleMobileAds.Api.Mediation.Vungle;

/// <summary>
/// Ad mob ad network: front end of new ad mobile network plugin.
/// Supports interstitials and rewarded videos.
/// Supplies information to AdCentral to be used for internal methods of integrating ads
/// </summary>
public static class AdMobAdNetwork
{
    /// <summary>
    /// Read by Initialize and by the closed and failed-load handlers; when true, each closed or
    /// failed ad is followed at once by a new request, so a load that keeps failing keeps being
    /// requested again.
    /// </summary>
    public static bool autofetch = true;

    /// <summary>
    /// Null doubles as the not-usable flag: it stays null off Android and iOS, is cleared again
    /// when a key is missing, and every fetch and show method checks it first.
    /// </summary>
    static AdMobPerPlatformSettings perPlatformSettings;

    /// <summary>
    /// The plugin's shared rewarded instance; its handlers are attached once in Initialize, unlike
    /// the interstitial, which is replaced on each fetch.
    /// </summary>
    static RewardBasedVideoAd rewardBasedAd;
    static InterstitialAd interstitialAd;

    /// <summary>
    /// Set to RequestPending at each fetch and to the adapter's network on load; after a failed
    /// load it stays RequestPending.
    /// </summary>
    static AdMobMediationSource rewardedAdSource;
    static AdMobMediationSource interstitialAdSource;

    /// <summary>
    /// Only one receiver of AdMobAdEvent at a time; see SetClient.
    /// </summary>
    static AdMobEventClient client;

    /// <summary>
    /// Copied from AdMobSettings in GetPerPlatformSettings; when false, interstitials are never
    /// fetched or shown.
    /// </summary>
    public static bool gameUsesInterstitials
    {
        get;
        private set;
    }

    /// <summary>
    /// Also copied from settings; until then LogDebug prints nothing.
    /// </summary>
    static bool enableDebugLogging = false;

    /// <summary>
    /// Only Initialize assigns it; public so a UI can show why no ads appear.
    /// </summary>
    public static AdInitStatus initStatus = AdInitStatus.Uninitialized;

    /// <summary>
    /// Unity calls this once when the game starts, so no scene component has to set the network up.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void Initialize()
    {
        perPlatformSettings = GetPerPlatformSettings();

        // Platforms other than Android and iOS, the editor included, get no ads. Later fetch and
        // show calls then return early because perPlatformSettings is null, as they do without
        // an app key.
        if (perPlatformSettings == null)
        {
            Debug.LogWarningFormat("Unable to display admob ads in the {0}", Application.platform);
            initStatus = AdInitStatus.NoAdsOnThisPlatform;
            return;
        }

        // Only the app id and rewarded unit id are required; the interstitial unit id is not
        // checked. Clearing perPlatformSettings makes every later call bail out as on an
        // unsupported platform.
        if(string.IsNullOrEmpty(perPlatformSettings.appId) || string.IsNullOrEmpty(perPlatformSettings.rewardedAdUnitId))
        {
            initStatus = AdInitStatus.NoAppKeyProvided;
            perPlatformSettings = null;
            return;
        }

        MobileAds.Initialize(perPlatformSettings.appId);

        // Must run after the null checks, since the Vungle setup reads perPlatformSettings, and
        // before any fetch, since CreateRequest reads the extras lists this fills.
        SetupPluginExtras();
        
        rewardBasedAd = RewardBasedVideoAd.Instance;
        // Handlers go on before the first fetch below, so its loaded or failed event is not
        // missed.
        SetupRewardedCallbacks();

        initStatus = AdInitStatus.Initialized;
        if (autofetch)
        {
            FetchRewardedVideo();
            FetchInterstitial();
        }
    }

    /// <summary>
    /// Besides picking the platform block, copies the two global flags into this class, so they are
    /// set even when this returns null.
    /// </summary>
    static AdMobPerPlatformSettings GetPerPlatformSettings()
    {
        AdMobSettings adMobSettings = AdMobSettings.Instance;

        gameUsesInterstitials = adMobSettings.gameUsesInterstitials;
        enableDebugLogging = adMobSettings.enableDebugLogging;

        if (Application.platform == RuntimePlatform.Android)
            return adMobSettings.androidSettings;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return adMobSettings.iosSettings;

        return null;
    }

    static void SetupPluginExtras()
    {
        SetupAppLovinMediation();
        SetupVungleMediation();
    }

    static List<MediationExtras> interstitialMediationExtras = new List<MediationExtras>();
    static List<MediationExtras> rewardedAdMediationExtras = new List<MediationExtras>();

    /// <summary>
    /// Each request carries the keyword "game" plus every extras object in list order; an empty
    /// list adds only the keyword.
    /// </summary>
    static AdRequest CreateRequest(List<MediationExtras> extras)
    {
        AdRequest.Builder builder = new AdRequest.Builder();
        builder = builder.AddKeyword("game");

        for (int i = 0; i < extras.Count; i++)
        {
            builder = builder.AddMediationExtras(extras[i]);
        }

        return builder.Build();
    }

    /// <summary>
    /// Marks the source pending before loading, so RewardedVideoSource does not report the previous
    /// ad's network while the new one loads; the result comes later through RewardedLoadedHandler
    /// or RewardedFailedHandler.
    /// </summary>
    public static void FetchRewardedVideo()
    {
        if (perPlatformSettings == null)
        {
            LogDebug("Can't fetch rewarded video; initStatus = {0}", initStatus);
            return;
        }
        rewardedAdSource = AdMobMediationSource.RequestPending;

        LogDebug("Fetching Rewarded Ad");
        AdRequest request = CreateRequest(rewardedAdMediationExtras);
        rewardBasedAd.LoadAd(request, perPlatformSettings.rewardedAdUnitId);
    }
    
    /// <summary>
    /// Returns true only when a loaded ad was shown; it fetches no replacement itself, that happens
    /// in RewardedClosedHandler when autofetch is on.
    /// </summary>
    public static bool ShowRewardedVideo()
    { 
        if(perPlatformSettings == null)
        {
            LogDebug("Can't show rewarded video; initStatus = {0}", initStatus);
            return false;
        }
        if (rewardBasedAd.IsLoaded())
        {
            LogDebug("Showing Rewarded Ad from {0}", rewardedAdSource);
            rewardBasedAd.Show();
            return true;
        }
        else
        { 
            LogDebug("No Rewarded Ad available (from \"{0}\")", rewardBasedAd.MediationAdapterClassName());
            return false;
        }
    }

    /// <summary>
    /// Reflects the last load, not what is on screen: during a pending fetch it returns
    /// RequestPending.
    /// </summary>
    public static AdMobMediationSource RewardedVideoSource()
    {
        return rewardedAdSource;
    }

    public static bool IsRewardedVideoReady()
    {
        if(perPlatformSettings == null)
        {
            return false;
        }
        return rewardBasedAd.IsLoaded();
    }

    /// <summary>
    /// Also skipped when the game opts out of interstitials, so with gameUsesInterstitials false
    /// interstitialAd stays null.
    /// </summary>
    public static void FetchInterstitial()
    {
        if (perPlatformSettings == null || !gameUsesInterstitials)
        {
            LogDebug("Can't fetch interstitial ad; initStatus = {0}; game uses interstitials = {1}", initStatus, gameUsesInterstitials);
            return;
        }

        interstitialAdSource = AdMobMediationSource.RequestPending;

        LogDebug("Fetching Interstitial Ad");
        // A new InterstitialAd per fetch, since one serves a single load, and the used one is
        // destroyed. Its handlers are attached to this object only.
        if (interstitialAd != null)
            interstitialAd.Destroy();
        interstitialAd = new InterstitialAd(perPlatformSettings.interstitialAdUnitId);
        SetupInterstitialCallbacks(interstitialAd);

        AdRequest request = CreateRequest(interstitialMediationExtras);
        interstitialAd.LoadAd(request);
    }

    /// <summary>
    /// The null check covers the case where no fetch has run, as when autofetch is off and
    /// FetchInterstitial was never called.
    /// </summary>
    public static bool ShowInterstitial()
    {
        if (perPlatformSettings == null || !gameUsesInterstitials || interstitialAd == null)
        {
            LogDebug("Can't show interstitial ad; initStatus = {0}; game uses interstitials = {1}", initStatus, gameUsesInterstitials);
            return false;
        }
        if (interstitialAd.IsLoaded())
        {
            LogDebug("Showing Interstitial Ad from {0}", interstitialAdSource);
            interstitialAd.Show();
            return true;
        }
        else
        {
            LogDebug("No Interstitial Ad available (from \"{0}\")", interstitialAd.MediationAdapterClassName());
            return false;
        }
    }

    public static AdMobMediationSource InterstitialAdSource()
    {
        return interstitialAdSource;
    }

    /// <summary>
    /// Needs no perPlatformSettings check: interstitialAd is only created by FetchInterstitial
    /// after that check passed.
    /// </summary>
    public static bool IsInterstitialAdReady()
    {
        if(interstitialAd == null)
        {
            return false;
        }
        return interstitialAd.IsLoaded();
    }

    static AdMobMediationSource AdMobMediationSourceFromName(string name)
    {
        return SourceFromClassName(name);
    }

    /// <summary>
    /// An empty adapter name and any unlisted name both map to AdMob; two adapter class names map
    /// to Vungle, so "com.vungle.mediation.VungleInterstitialAdapter" gives Vungle.
    /// </summary>
    static AdMobMediationSource SourceFromClassName(string className)
    {
        if(string.IsNullOrEmpty(className))
        {
            return AdMobMediationSource.AdMob;
        }

        switch(className)
        {
            case "com.jirbo.adcolony.AdColonyAdapter":
                return AdMobMediationSource.AdColony;

            case "com.google.ads.mediation.admob.AdMobAdapter":
                return AdMobMediationSource.AdMob;


            case "com.google.ads.mediation.chartboost.ChartboostAdapter":
             return AdMobMediationSource.Chartboost;

            case "com.google.ads.mediation.inmobi.InMobiAdapter":
             return AdMobMediationSource.InMobi;

            case "com.google.ads.mediation.unity.UnityAdapter":
                return AdMobMediationSource.UnityAds;

            case "com.vungle.mediation.VungleAdapter":
            case "com.vungle.mediation.VungleInterstitialAdapter":
                return AdMobMediationSource.Vungle;

        }
        return AdMobMediationSource.AdMob;

    }

    /// <summary>
    /// Returns before string.Format when logging is off, so disabled calls do no formatting; each
    /// line is prefixed with Time.realtimeSinceStartup.
    /// </summary>
    static void LogDebug(string format, params object[] arg)
    {
        if(!enableDebugLogging)
        {
            return;
        }

        string message = string.Format(format, arg);
        Debug.LogFormat("[AdMob: {0}] {1}", Time.realtimeSinceStartup, message);
    }

    /// <summary>
    /// Replacing a non-null client with another logs an error but still replaces it; passing null
    /// clears the client without a log.
    /// </summary>
    public static void SetClient(AdMobEventClient newClient)
    {
        if(client != null && newClient != null)
        {
            Debug.LogErrorFormat("Setting a new AdMobEventClient; current code only handles one client; discarding old client!");
        }
        client = newClient;
    }

    /// <summary>
    /// Events raised while no client is set are dropped, not queued.
    /// </summary>
    static void SendClientEvent(AdMobAdEvent eventType, System.EventArgs args)
    {
        if (client != null)
        {
            client.OnAdMobEvent(eventType, args);
        }
    }

    static void SetupRewardedCallbacks()
    {
        rewardBasedAd.OnAdLoaded += RewardedLoadedHandler;
        rewardBasedAd.OnAdFailedToLoad += RewardedFailedHandler;
        rewardBasedAd.OnAdOpening += RewardedOpeningHandler;
        rewardBasedAd.OnAdStarted += RewardedStartedHandler;
        rewardBasedAd.OnAdRewarded += RewardedRewardedHandler;
        rewardBasedAd.OnAdClosed += RewardedClosedHandler;
        rewardBasedAd.OnAdLeavingApplication += RewardedLeavingApplicationHandler;
    }

    /// <summary>
    /// The source is updated before the client hears the event, so a client calling
    /// RewardedVideoSource in its handler already gets the new network.
    /// </summary>
    static void RewardedLoadedHandler(object sender, System.EventArgs args)
    {
        rewardedAdSource = AdMobMediationSourceFromName(rewardBasedAd.MediationAdapterClassName());
        LogDebug("Rewarded Ad Loaded from {0} (\"{1}\").", rewardedAdSource, rewardBasedAd.MediationAdapterClassName());
        SendClientEvent(AdMobAdEvent.RewardedAdLoaded, args);
    }

    static void RewardedFailedHandler(object sender, AdFailedToLoadEventArgs args)
    {
        LogDebug("Rewarded Ad Failed to Load from \"{1}\"; message: {0}.", args.Message, rewardBasedAd.MediationAdapterClassName());
        SendClientEvent(AdMobAdEvent.RewardedAdFailedToLoad, args);

        if(autofetch)
        {
            FetchRewardedVideo();
        }
    }

    static void RewardedOpeningHandler(object sender, System.EventArgs args)
    {
        LogDebug("Rewarded Ad Opened from {0}", rewardedAdSource);
        SendClientEvent(AdMobAdEvent.RewardedAdOpening, args);
    }

    static void RewardedStartedHandler(object sender, System.EventArgs args)
    {
        LogDebug("Rewarded Ad Started from {0}", rewardedAdSource);
        SendClientEvent(AdMobAdEvent.RewardedAdStarted, args);
    }

    /// <summary>
    /// Passes the plugin's Reward as the event args; clients cast it back to read Type and Amount.
    /// </summary>
    static void RewardedRewardedHandler(object sender, Reward args)
    {
        LogDebug("Should reward user with {0} of {1} from {2}", args.Type, args.Amount, rewardedAdSource);
        SendClientEvent(AdMobAdEvent.RewardUser, args);
    }

    /// <summary>
    /// The client is told before the refetch, so during its handler RewardedVideoSource still names
    /// the closed ad; FetchRewardedVideo then resets it to RequestPending.
    /// </summary>
    static void RewardedClosedHandler(object sender, System.EventArgs args)
    {
        LogDebug("Rewarded Ad Closed from {0}.", rewardedAdSource);
        SendClientEvent(AdMobAdEvent.RewardedAdClosed, args);
        if (autofetch)
        {
            FetchRewardedVideo();
        }
    }

    static void RewardedLeavingApplicationHandler(object sender, System.EventArgs args)
    {
        LogDebug("Rewarded Ad Leaving Application from {0}.", rewardedAdSource);
        SendClientEvent(AdMobAdEvent.RewardedAdLeavingApplication, args);
    }

    /// <summary>
    /// Called for each new InterstitialAd in FetchInterstitial; the old object is destroyed there,
    /// so handlers never pile up on one instance.
    /// </summary>
    static void SetupInterstitialCallbacks(InterstitialAd ad)
    {
        ad.OnAdLoaded += InterstitialLoadedHandler;
        ad.OnAdFailedToLoad += InterstitialFailedHandler;
        ad.OnAdOpening += InterstitialOpeningHandler;
        ad.OnAdClosed += InterstitialClosedHandler;
        ad.OnAdLeavingApplication += InterstitialLeavingApplicationHandler;
    }

    /// <summary>
    /// Reads the static interstitialAd rather than sender, which is the one most recently created
    /// by FetchInterstitial.
    /// </summary>
    static void InterstitialLoadedHandler(object sender, System.EventArgs args)
    {
        interstitialAdSource = AdMobMediationSourceFromName(interstitialAd.MediationAdapterClassName());
        LogDebug("Interstitial Ad Loaded from {0} (\"{1}\")", interstitialAdSource, interstitialAd.MediationAdapterClassName());
        SendClientEvent(AdMobAdEvent.InterstitialAdLoaded, args);
    }

    static void InterstitialFailedHandler(object sender, AdFailedToLoadEventArgs args)
    {
        LogDebug("Interstitial Ad Failed to Load from \"{1}\"; message: {0}.", args.Message, interstitialAd.MediationAdapterClassName());
        SendClientEvent(AdMobAdEvent.InterstitialAdFailedToLoad, args);
        if (autofetch)
        {
            FetchInterstitial();
        }
    }

    static void InterstitialOpeningHandler(object sender, System.EventArgs args)
    {
        LogDebug("Interstitial Ad Opened from {0}", interstitialAdSource);
        SendClientEvent(AdMobAdEvent.InterstitialAdOpened, args);
    }

    /// <summary>
    /// As with rewarded ads, the client sees the closed ad's InterstitialAdSource before
    /// FetchInterstitial resets it to RequestPending.
    /// </summary>
    static void InterstitialClosedHandler(object sender, System.EventArgs args)
    {
        LogDebug("Interstitial Ad Closed from {0}.", interstitialAdSource);
        SendClientEvent(AdMobAdEvent.InterstitialAdClosed, args);
        if (autofetch)
        {
            FetchInterstitial();
        }
    }

    static void InterstitialLeavingApplicationHandler(object sender, System.EventArgs args)
    {
        LogDebug("Interstitial Ad Left Application from {0}.", interstitialAdSource);
        SendClientEvent(AdMobAdEvent.InterstitialAdLeftApplication, args);
    }

    /// <summary>
    /// Called from SetupPluginExtras; adds nothing to the request extras lists.
    /// </summary>
    static void SetupAppLovinMediation()
    {
        AppLovin.Initialize();
    }

    /// <summary>
    /// Collects the non-empty Vungle placement ids, at most two, and gives the same array to both
    /// the interstitial and the rewarded extras. With only a rewarded id set the array holds one
    /// id; with neither, it is empty but both extras objects are still added.
    /// </summary>
    static void SetupVungleMediation()
    { 
        List<string> vunglePlacmements = new List<string>();
        AdMobVungleSettings settings = perPlatformSettings.vungleSettings;
        if(!string.IsNullOrEmpty(settings.interstialAdReferenceID))
        {
            vunglePlacmements.Add(settings.interstialAdReferenceID);
        }

        if(!string.IsNullOrEmpty(settings.rewardedAdReferenceID))
        {
            vunglePlacmements.Add(settings.rewardedAdReferenceID);
        }

        string[] placements = vunglePlacmements.ToArray();

        //Vungle
        VungleInterstitialMediationExtras vungleInterExtras = new VungleInterstitialMediationExtras();
        vungleInterExtras.SetAllPlacements(placements);
        interstitialMediationExtras.Add(vungleInterExtras);

        VungleRewardedVideoMediationExtras vungleRewardedExtras = new VungleRewardedVideoMediationExtras();
        vungleRewardedExtras.SetAllPlacements(placements);
        rewardedAdMediationExtras.Add(vungleRewardedExtras);
    }

}

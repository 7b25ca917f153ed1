using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using DeltaDNA;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.AppLovin;
using GoogleMobileAds.Api.Mediation.Vungle;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The tests share static game state (AdMobAdNetwork, AdCentral, the shipped AdMobSettings). Each
/// test that changes that state puts it back, in a finally block or in Dispose.
/// </summary>
public class AdsAnalyticsTests : EngineTest
{
    [Fact]
    public void AdsStartOnAndroidAndFetchBothAdsFromAdMob()
    {
        // The platform is set before Boot because the ad network decides at start whether ads run.
        // With the default platform the status is NoAdsOnThisPlatform, as the test further down
        // shows.
        Application.platform = RuntimePlatform.Android;
        EngineHost.Boot();

        AdMobPerPlatformSettings settings = AdMobSettings.Instance.androidSettings;
        Assert.Equal(AdInitStatus.Initialized, AdMobAdNetwork.initStatus);
        Assert.True(AppLovin.Initialized);
        // The rewarded unit is requested before the interstitial. The order is part of the check,
        // and the Requests[0] and Requests[1] assertions below depend on it.
        Assert.Equal(new[] { settings.rewardedAdUnitId, settings.interstitialAdUnitId }, MobileAds.Requests.Select(r => r.adUnitId));
        Assert.All(MobileAds.Requests, r => Assert.Equal(new[] { "game" }, r.request.Keywords));
        Assert.All(MobileAds.Requests[0].request.MediationExtras, e => Assert.IsType<VungleRewardedVideoMediationExtras>(e));
        Assert.All(MobileAds.Requests[1].request.MediationExtras, e => Assert.IsType<VungleInterstitialMediationExtras>(e));
        // Assert.All passes on an empty collection, so this line is what proves each request
        // really carries mediation extras.
        Assert.All(MobileAds.Requests, r => Assert.NotEmpty(r.request.MediationExtras));
        // Right after Boot the load is only pending. The stub's loads are answered once a frame
        // runs, which the Step below does.
        Assert.Equal(AdMobMediationSource.RequestPending, AdMobAdNetwork.RewardedVideoSource());

        EngineHost.Step();

        Assert.True(AdMobAdNetwork.IsRewardedVideoReady());
        Assert.True(AdMobAdNetwork.IsInterstitialAdReady());
        Assert.Equal(AdMobMediationSource.AdMob, AdMobAdNetwork.RewardedVideoSource());
        Assert.Equal(AdMobMediationSource.AdMob, AdMobAdNetwork.InterstitialAdSource());
        AssertNoScriptErrors();
    }

    // As in a fresh run: no ad objects have been made yet.
    static void FreshRun()
    {
        // These strings must match AdMobAdNetwork's private static field names. A renamed field
        // makes GetField return null, and the SetValue call then throws.
        foreach (string field in new[] { "rewardBasedAd", "interstitialAd" })
            typeof(AdMobAdNetwork).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>
    /// Rows: iPhone with both ids set starts normally. On Android, a missing app id or a missing
    /// rewarded unit id each give NoAppKeyProvided.
    /// </summary>
    [Theory]
    [InlineData(RuntimePlatform.IPhonePlayer, false, false, AdInitStatus.Initialized)]
    [InlineData(RuntimePlatform.Android, true, false, AdInitStatus.NoAppKeyProvided)]
    [InlineData(RuntimePlatform.Android, false, true, AdInitStatus.NoAppKeyProvided)]
    public void StartNeedsThePlatformsAppIdAndRewardedUnitId(RuntimePlatform platform, bool noAppId, bool noRewardedId, AdInitStatus expected)
    {
        AdMobSettings shipped = AdMobSettings.Instance;
        AdMobPerPlatformSettings settings = platform == RuntimePlatform.Android ? shipped.androidSettings : shipped.iosSettings;
        // The originals are kept because AdMobSettings.Instance is shared by every test, and the
        // finally block writes them back.
        string appId = settings.appId, rewardedId = settings.rewardedAdUnitId;
        try
        {
            if (noAppId) settings.appId = "";
            if (noRewardedId) settings.rewardedAdUnitId = "";
            Application.platform = platform;
            FreshRun();
            EngineHost.Boot();

            Assert.Equal(expected, AdMobAdNetwork.initStatus);
            // When started, the first request is for the rewarded unit id. Otherwise no request is
            // made, and FirstOrDefault gives null.
            Assert.Equal(expected == AdInitStatus.Initialized ? rewardedId : null, MobileAds.Requests.Select(r => r.adUnitId).FirstOrDefault());
            // Nothing has loaded yet, and without a key there is nothing to ask.
            Assert.False(AdMobAdNetwork.ShowRewardedVideo() || AdMobAdNetwork.IsRewardedVideoReady());
        }
        finally
        {
            settings.appId = appId;
            settings.rewardedAdUnitId = rewardedId;
        }
    }

    [Fact]
    public void WithAutofetchOffNothingIsFetchedAndNoInterstitialCanShow()
    {
        FreshRun();
        Application.platform = RuntimePlatform.Android;
        // Autofetch is turned back on in the finally block so later tests fetch as usual.
        AdMobAdNetwork.autofetch = false;
        try
        {
            EngineHost.Boot();
            Assert.Empty(MobileAds.Requests);
            // No interstitial was fetched, so there is nothing to show.
            Assert.False(AdMobAdNetwork.ShowInterstitial());
        }
        finally
        {
            AdMobAdNetwork.autofetch = true;
        }
    }

    [Fact]
    public void TheLegacySettingsGiveThePlatformsOwnUnitIds()
    {
        // The legacy asset is made in code, with no file. Switching the platform without
        // rebuilding it proves that interstitialAd and rewardedAd pick the platform's id on each
        // read.
        AdmobSettings legacy = ScriptableObject.CreateInstance<AdmobSettings>();
        legacy.androidInterstitialAd = "a-i"; legacy.androidRewardedAd = "a-r"; legacy.iOSInterstitialAd = "i-i"; legacy.iOSRewardedAd = "i-r";
        Application.platform = RuntimePlatform.Android;
        Assert.Equal(("a-i", "a-r"), (legacy.interstitialAd, legacy.rewardedAd));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Equal(("i-i", "i-r"), (legacy.interstitialAd, legacy.rewardedAd));
    }

    [Fact]
    public void FailedLoadIsTrackedAndFetchedAgainWhileTheDeathPlacementFallsBackToAnInterstitial()
    {
        Application.platform = RuntimePlatform.Android;
        EngineHost.Boot();
        // This first frame loads both ads. The Ad5Death show that follows plays the rewarded ad,
        // and FailNextLoad makes its refetch on the next Step fail with "No fill".
        EngineHost.Step();
        AdCentral.ShowAd("Ad5Death");
        MobileAds.FailNextLoad("No fill");
        EngineHost.Step();

        // Assert.Single with a filter also requires that exactly one ad_failed_to_load event was
        // sent.
        Assert.Equal("No fill", Assert.Single(Analytics.Events, e => e.name == "ad_failed_to_load").data["reason"]);
        Assert.False(AdMobAdNetwork.IsRewardedVideoReady());

        AdCentral.ShowAd("Ad5Death");

        // Trace: the rewarded show gives ad_start and ad_complete, then the failed refetch gives
        // ad_failed_to_load. The second Ad5Death then falls back to the interstitial, so event 3
        // carries rewarded false.
        Assert.Equal(new[] { "ad_start", "ad_complete", "ad_failed_to_load", "ad_start", "ad_complete" }, Analytics.Events.Select(e => e.name));
        Assert.Equal(false, Analytics.Events[3].data["rewarded"]);
        Assert.Equal("Ad5Death", Analytics.Events[3].data["placement_id"]);
        // The fallback used up the interstitial. The next Step refetches both kinds.
        Assert.False(AdMobAdNetwork.IsInterstitialAdReady());

        EngineHost.Step();

        Assert.True(AdMobAdNetwork.IsRewardedVideoReady());
        Assert.True(AdMobAdNetwork.IsInterstitialAdReady());
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShowAdPicksTheAdByPlacementAndTracksStartCompleteSkipAndLeaving()
    {
        Application.platform = RuntimePlatform.Android;
        // The version set here comes back as the "App Version" field of the rewarded ad's events.
        Application.version = "2.3";
        EngineHost.Boot();
        EngineHost.Step();

        AdCentral.ShowAd("Ad2FreeGame");
        AdCentral.ShowAd("Ad5Death");
        // This frame reloads both ads spent by the two shows above, so the third show has an ad to
        // play.
        EngineHost.Step();
        MobileAds.SkipNextReward();
        MobileAds.ClickNextAd();
        // Trace: Ad2FreeGame's interstitial gives events 0–1 and Ad5Death's rewarded ad gives 2–3.
        // Ad6PowerUp, with a click and a skip queued, gives ad_start, then post_ad_action for
        // leaving through the click, then ad_skip at index 6.
        AdCentral.ShowAd("Ad6PowerUp");

        Assert.Equal(new[] { "ad_start", "ad_complete", "ad_start", "ad_complete", "ad_start", "post_ad_action", "ad_skip" },
            Analytics.Events.Select(e => e.name));
        Assert.Equal("Ad6PowerUp", Analytics.Events[6].data["placement_id"]);
        IDictionary<string, object> interstitial = Analytics.Events[0].data, rewarded = Analytics.Events[2].data;
        Assert.Equal(new object[] { false, "Ad2FreeGame", true, "Ad5Death", "AdMob", "2.3" }, new[] { interstitial["rewarded"],
            interstitial["placement_id"], rewarded["rewarded"], rewarded["placement_id"], rewarded["network"], rewarded["App Version"] });
        // The session counter grows by one per ad shown: if the interstitial was ad n, the
        // rewarded ad is n + 1.
        Assert.Equal((int)interstitial["ad_this_session"] + 1, rewarded["ad_this_session"]);
        AssertNoScriptErrors();
    }

    [Fact]
    public void AdTestButtonOpensTheTestScreenWhoseButtonsShowTheAds()
    {
        Application.platform = RuntimePlatform.Android;
        AdMobTestAdDriver driver = LoadAdTestScene();
        EngineHost.Step();

        Assert.Equal("Watch rewarded ad from AdMob", driver.rewardedButtonText.text);
        Assert.Equal("Watch interstitial ad from AdMob", driver.interstitialAdText.text);
        Assert.False(driver.rewardedObject.activeSelf);

        // The stub's Click fires only while the button is interactable and active. The driver then
        // grants the reward and disables the button until a new ad loads.
        driver.rewardedAdButton.Click();

        Assert.Equal("You've earned 10 coins!", driver.rewardedText.text);
        Assert.True(driver.rewardedObject.activeSelf);
        Assert.Equal("Ad was from AdMob. Fetching new rewarded ad", driver.rewardedButtonText.text);
        Assert.False(driver.rewardedAdButton.interactable);

        driver.interstitialAdButton.Click();

        Assert.Equal("Ad was from AdMob. Fetching new interstitial", driver.interstitialAdText.text);
        Assert.False(driver.interstitialAdButton.interactable);

        // This frame completes both refetches, so both buttons come back interactable.
        EngineHost.Step();

        Assert.True(driver.rewardedAdButton.interactable);
        Assert.True(driver.interstitialAdButton.interactable);
        AssertNoScriptErrors();
    }

    [Fact]
    public void OnOtherPlatformsNoAdsStartFetchAndShowDoNothingAndTheTestScreenSaysSo()
    {
        // The platform is left at its default, which this test expects to carry no ads. The
        // explicit fetches below must therefore send nothing.
        AdMobTestAdDriver driver = LoadAdTestScene();
        AdMobAdNetwork.FetchRewardedVideo();
        AdMobAdNetwork.FetchInterstitial();
        EngineHost.Step();

        Assert.Equal(AdInitStatus.NoAdsOnThisPlatform, AdMobAdNetwork.initStatus);
        Assert.Empty(MobileAds.Requests);
        Assert.False(AdMobAdNetwork.ShowRewardedVideo());
        Assert.False(AdMobAdNetwork.ShowInterstitial());
        Assert.Equal("NoAdsOnThisPlatform", driver.rewardedButtonText.text);
        Assert.Equal("NoAdsOnThisPlatform", driver.interstitialAdText.text);
        Assert.False(driver.rewardedAdButton.interactable || driver.interstitialAdButton.interactable);
        AssertNoScriptErrors();
    }

    static AdMobTestAdDriver LoadAdTestScene()
    {
        // Menu is added first. The test expects Boot to start in it, since
        // FindObjectOfType<AdTesterButton> is called right after Boot.
        EngineHost.AddScene("Menu", () => new GameObject("AdTestLabel").AddComponent<AdTesterButton>());
        EngineHost.AddScene("AdTestScene", () =>
        {
            AdMobTestAdDriver d = new GameObject("AdTestDriver").AddComponent<AdMobTestAdDriver>();
            // The out argument writes the label straight into the driver's field, so the driver
            // and the test read the same Text.
            d.rewardedAdButton = NewButton("RewardedButton", d.ShowRewardedAd, out d.rewardedButtonText);
            d.interstitialAdButton = NewButton("InterstitialButton", d.ShowInterstitialAd, out d.interstitialAdText);
            d.rewardedObject = new GameObject("Rewarded");
            d.rewardedText = LevelScene.NewChild("RewardedText", d.rewardedObject).AddComponent<Text>();
        });
        EngineHost.Boot();
        Object.FindObjectOfType<AdTesterButton>().LoadAdTestScene();
        // The driver is looked up straight after the button's call, so the test relies on
        // AdTestScene having been built at once.
        return Object.FindObjectOfType<AdMobTestAdDriver>();
    }

    static Button NewButton(string name, UnityEngine.Events.UnityAction onClick, out Text label)
    {
        Button button = new GameObject(name).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        label = LevelScene.NewChild("Text", button.gameObject).AddComponent<Text>();
        return button;
    }

    // The test screen replaces AdCentral's tracker as the one client; a new run starts with the tracker.
    public override void Dispose()
    {
        // nstracker must remain a private static field on AdCentral. The cast fails at run time if
        // its value is not an AdMobEventClient.
        object tracker = typeof(AdCentral).GetField("nstracker", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        AdMobAdNetwork.SetClient(null);
        AdMobAdNetwork.SetClient((AdMobEventClient)tracker);
        base.Dispose();
    }

    // Without an engagement answer the fallback shows and the balance keeps its 3 seconds.
    [Theory]
    [InlineData(true, 7)]
    [InlineData(false, 3)]
    public void LogoScreenStartsDeltaDnaAndItsBalanceReachesTheRevivePrompt(bool answered, int duration)
    {
        // The engagement answer is set before the logo scene loads, because DeltaDNA starts there.
        // The answered value, 7, replaces the default of 3 seconds.
        if (answered) DDNA.Instance.SetEngagementResponse("logoScreenShowed", new Dictionary<string, object>
        {
            { "parameters", new Dictionary<string, object> { { "invulnerabilityDuration", 7 } } }
        });
        GameObject fallback = LoadLogoAndLevel(true);

        Assert.True(DDNA.Instance.HasStarted);
        Assert.Equal("1.0.0", DDNA.Instance.ClientVersion);
        Assert.Equal(!answered, fallback.activeSelf);
        Assert.Equal(duration, BalanceCentral.instance.GetInvulnerabilityDuration());
        // The duration chosen in Logo reaches the SaveLifeScript built in Level1var1, so it
        // survives the scene change.
        Assert.Equal(duration, Object.FindObjectOfType<SaveLifeScript>().invulnerabilityShieldDuration);
        // Level 2's measurements record its start.
        EngineHost.AddScene("Level2", () => new GameObject("ABTest").AddComponent<ABTest_Level1Measurements>());
        // Called between frames, the load builds Level2 at once. The Step then lets its recorder
        // run.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level2");
        EngineHost.Step();
        Assert.Equal("missions_level2Started", DDNA.Instance.RecordedEvents.Last().Name);
        AssertNoScriptErrors();
    }

    [Fact]
    public void LevelRecordsItsStartAdsAndFinishWithTimeAndAdCount()
    {
        Application.platform = RuntimePlatform.Android;
        LoadLogoAndLevel(true);
        // With Android set, the save-life call below counts as a shown ad from the "Save me
        // button" sub-section (events 2 and 3).
        EngineHost.Run(1.5f, 0.1f);
        Object.FindObjectOfType<SaveLifeScript>().SaveLife();
        ABTest_HordeModeEventRecorder.instance.EnterWave(2);
        ABTest_HordeModeEventRecorder.instance.HordeModeFinished();
        EngineHost.Run(124f, 0.1f);
        // The results screen sits on an inactive object, which FindObjectsOfTypeAll still finds.
        // Activating it records missionCompleted and missions_level1Finished.
        FindInactive<ResultScreenController>().gameObject.SetActive(true);

        Assert.Equal(new[] { "missionStarted", "missions_level1Started", "ads_adShown", "ads_level1AdsCounter",
            "missions_hordeWaveStarted", "missions_hordeModeFinished", "missionCompleted", "missions_level1Finished" },
            DDNA.Instance.RecordedEvents.Select(e => e.Name));
        Dictionary<string, object> completed = DDNA.Instance.RecordedEvents[6].Parameters;
        // By now the level has run 0.1 + 1.5 + 124 = 125.6 seconds: 2 minutes and 5 whole seconds,
        // recorded as "2:5" with no zero padding.
        Assert.Equal(new object[] { "Level1", "2:5", 1 },
            new[] { completed["missionName"], completed["missions_levelFinishedTimestamp"], completed["ads_numberOfAds"] });
        Assert.Equal("Save me button", DDNA.Instance.RecordedEvents[2].Parameters["ads_adSubSection"]);
        Assert.Equal(2, DDNA.Instance.RecordedEvents[5].Parameters["missions_waveNumber"]);
        Assert.Equal("Level1", DDNA.Instance.RecordedEvents[0].Parameters["missionName"]);
        AssertNoScriptErrors();
    }

    [Fact]
    public void NothingIsRecordedBeforeDeltaDnaStarts()
    {
        LoadLogoAndLevel(false);
        // The recorders are called directly. Without a started DeltaDNA they must neither record
        // anything nor write a "[DDNA]" log line.
        ABTest_AdCounter.instance.AdShownEvent("", "Level1var1", "Save me button");
        ABTest_Level1Measurements.instance.Level1AdsCount("Save me button");
        ABTest_HordeModeEventRecorder.instance.EnterWave(1);
        ABTest_HordeModeEventRecorder.instance.HordeModeFinished();
        FindInactive<ResultScreenController>().gameObject.SetActive(true);

        Assert.False(DDNA.Instance.HasStarted);
        Assert.DoesNotContain(Debug.Lines, line => line.Contains("[DDNA]"));
        AssertNoScriptErrors();
    }

    // Logo (DeltaDNA starter or not), then Level1var1 with A/B recorders, revive prompt, hidden results.
    static GameObject LoadLogoAndLevel(bool withStarter)
    {
        // Set inside the Logo builder when Boot builds that scene, so it is filled only after Boot
        // returns.
        GameObject fallback = null;
        EngineHost.AddScene("Logo", () =>
        {
            new GameObject("BalanceCentral").AddComponent<BalanceCentral>();
            fallback = LevelScene.NewChild("LoadBalanceSettings", new GameObject("LoadBalanceSettingsParent"));
            if (withStarter) new GameObject("ABTest").AddComponent<ABTest_LoadBalanceSettings>();
        });
        EngineHost.AddScene("Level1var1", () =>
        {
            LevelScene.Build();
            GameObject ab = new GameObject("ABTest");
            ab.AddComponent<ABTest_LevelTimer>();
            ab.AddComponent<ABTest_AdCounter>();
            ab.AddComponent<ABTest_Level1Measurements>();
            ab.AddComponent<ABTest_HordeModeEventRecorder>();
            new GameObject("SaveLifePanel").AddComponent<SaveLifeScript>();
            // Deactivated while the scene is built, so the results screen stays hidden until a
            // test activates it.
            new GameObject("ResultScreen").AddComponent<ResultScreenController>().gameObject.SetActive(false);
        });
        // Boot builds Logo, and the Step lets its scripts start DeltaDNA. The load between frames
        // then builds Level1var1 at once, and Step(0.1f) runs its first frame.
        EngineHost.Boot();
        EngineHost.Step();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level1var1");
        EngineHost.Step(0.1f);
        return fallback;
    }

    static T FindInactive<T>() where T : Component
    {
        // Single throws unless exactly one such component exists, active or not.
        return Resources.FindObjectsOfTypeAll<T>().Single();
    }

    [Fact]
    public void SetDataPostsTheFormAndASecondSendWithinTwoSecondsWaitsForTheUKey()
    {
        using HttpListener listener = Listen(out string url);
        // BASE_URL is pointed at the local listener, so the posted form arrives at Receive.
        EngineHost.AddScene("Stats", () => ComponentProxy.SetFieldValue(new GameObject("SendToGoogle").AddComponent<SendToGoogle>(), "BASE_URL", url));
        EngineHost.Boot();

        SendStats("a");
        Dictionary<string, string> posted = Receive(listener, 200, "ok", out Uri _);
        SendStats("b");
        // One second after the first send, pressing U does not yet send the held second set. The
        // assertion below sees only one "Data sent to google" line.
        EngineHost.Run(1f);
        Input.SetKey(KeyCode.U, true);
        EngineHost.Step();
        Input.SetKey(KeyCode.U, false);

        Assert.Single(Debug.Lines, line => line.Contains("Data sent to google"));
        // 24 fields: the 21 values plus the app identifier, the version and the BVC.
        Assert.Equal(24, posted.Count);
        Assert.Equal(new[] { Application.identifier, Application.version, ReadLoadBVC.BVC, "a1", "a21" }, new[] { posted["entry.643253983"],
            posted["entry.1536995864"], posted["entry.728566669"], posted["entry.1891192937"], posted["entry.1856912743"] });

        // Now 2.1 seconds have passed since the first send, so U sends the held "b" set.
        EngineHost.Run(1.1f);
        Input.SetKey(KeyCode.U, true);
        EngineHost.Step();
        posted = Receive(listener, 200, "ok", out Uri _);

        Assert.Equal(new[] { "b1", "b21" }, new[] { posted["entry.1891192937"], posted["entry.1856912743"] });
        AssertNoScriptErrors();
    }

    static void SendStats(string prefix)
    {
        // Gives prefix + 1 … prefix + 21, for example "a1" … "a21", so v[0] is "a1" and v[20] is
        // "a21".
        string[] v = Enumerable.Range(1, 21).Select(i => prefix + i).ToArray();
        SendToGoogle.Instance.SetData(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10],
            v[11], v[12], v[13], v[14], v[15], v[16], v[17], v[18], v[19], v[20]);
    }

    [Theory]
    [InlineData(200, "saved")]
    [InlineData(500, "There was an error saving data: 500 Internal Server Error")]
    public void SendLogPostsTheLogOnStartAndLogsTheReply(int status, string logged)
    {
        using HttpListener listener = Listen(out string url);
        // Seeds Random. The query's var value is only checked for its 0.<digits> form at the end.
        UnityEngine.Random.InitState(5);
        EngineHost.AddScene("Log", () =>
        {
            SendLog sendLog = new GameObject("SendLog").AddComponent<SendLog>();
            sendLog.postDataURL = url;
            sendLog.log = "died at wave 3";
        });
        EngineHost.Boot();
        EngineHost.Step();

        // Blocks until the request arrives. The game's WWW runs on a background task, so it can
        // post while this thread waits.
        Dictionary<string, string> posted = Receive(listener, status, "saved", out Uri posting);
        // The reply lands on a background task, so frames are stepped until the game logs it, for
        // up to 10 seconds. With status 500 the stub's error is "500 Internal Server Error".
        bool replied = SpinWait.SpinUntil(() => { EngineHost.Step(); return Debug.Lines.Contains("Log: " + logged); }, 10000);

        Assert.True(replied);
        // The body "action=died%20at%20wave%203" decodes to this single field.
        Assert.Equal(new Dictionary<string, string> { { "action", "died at wave 3" } }, posted);
        Assert.Matches(@"^\?var=0\.\d+$", posting.Query);
        AssertNoScriptErrors();
    }

    static HttpListener Listen(out string url)
    {
        // Port 0 lets the system pick a free port. The probe is stopped so that HttpListener can
        // bind that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // HttpListener prefixes must end with "/".
        url = "http://127.0.0.1:" + port + "/post/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        return listener;
    }

    // Waits for the next request, answers it, and returns its form fields.
    static Dictionary<string, string> Receive(HttpListener listener, int status, string reply, out Uri url)
    {
        var next = listener.GetContextAsync();
        // Waits at most 10 seconds, so a request that never comes fails the test instead of
        // hanging it.
        Assert.True(next.Wait(10000), "no request arrived");
        HttpListenerContext context = next.Result;
        url = context.Request.Url;
        // The body is read before the answer is written and the response closed.
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        byte[] answer = System.Text.Encoding.UTF8.GetBytes(reply);
        context.Response.StatusCode = status;
        context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
        // Each field is name=value with both halves percent-encoded, as WWWForm.data writes them.
        // For example, "action=died%20at%20wave%203" becomes action → "died at wave 3".
        return body.Split('&').Select(p => p.Split('=')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]));
    }
}

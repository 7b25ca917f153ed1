/// <summary>
/// Events AdMobAdNetwork passes on to its client. The failure events carry AdFailedToLoadEventArgs
/// and RewardUser carries the Reward.
/// </summary>
public enum AdMobAdEvent
{
    RewardedAdLoaded,
    RewardedAdFailedToLoad,
    RewardedAdOpening,
    RewardedAdStarted,
    RewardUser,
    RewardedAdClosed,
    RewardedAdLeavingApplication,
    InterstitialAdLoaded,
    InterstitialAdFailedToLoad,
    InterstitialAdOpened,
    InterstitialAdClosed,
    InterstitialAdLeftApplication
}

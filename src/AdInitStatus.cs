/// <summary>
/// Outcome of AdMobAdNetwork.Initialize.
/// </summary>
public enum AdInitStatus
{
    Uninitialized,
    NoAdsOnThisPlatform,
    NoAppKeyProvided,
    Initialized
}

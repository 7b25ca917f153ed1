/// <summary>
/// The network that served an ad, mapped from the mediation adapter's class name. RequestPending
/// until a load answers.
/// </summary>
public enum AdMobMediationSource
{
    RequestPending,
    AdMob,
    AdColony,
    Chartboost,
    InMobi,
    UnityAds,
    Vungle
}

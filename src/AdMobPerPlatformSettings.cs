/*
 * Serializable per-platform ad settings that AdMobAdNetwork reads for Android and iOS.
 */
using UnityEngine;

[System.Serializable]
public class AdMobPerPlatformSettings
{
    public string appId;

    public string interstitialAdUnitId;
    public string rewardedAdUnitId;

    public AdMobVungleSettings vungleSettings;
}

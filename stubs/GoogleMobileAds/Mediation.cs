// Stand-in for the Google Mobile Ads mediation extras (GoogleMobileAds.Api.Mediation, .AppLovin, .Vungle): plain records of the settings passed.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api.Mediation
{
    public abstract class MediationExtras
    {
        public Dictionary<string, string> Extras = new Dictionary<string, string>();
    }
}

namespace GoogleMobileAds.Api.Mediation.AppLovin
{
    public static class AppLovin
    {
        public static bool Initialized;
        /// <summary>
        /// Only sets the flag and logs; the real plugin's Initialize starts the AppLovin SDK on the
        /// device.
        /// </summary>
        public static void Initialize() { Initialized = true; Debug.Log("[AppLovin] Initialize"); }
        static void HostReset() { Initialized = false; }
    }
}

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleInterstitialMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) { Extras["all_placements"] = string.Join(",", placements); }
    }

    public class VungleRewardedVideoMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) { Extras["all_placements"] = string.Join(",", placements); }
    }
}

using System;
using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// Ad mob settings.
/// Legacy class used in initial integration.
/// All ids are now managed in AdMobSettings.
/// 
/// However.
/// 
/// The legacy interface still references the string enum IDs via the 6 placement ids returned
/// in the AdCentral ShowAds method
/// 
/// New interface uses an array index reference instead of a enum reference.
/// so if you added a 7th placement, you would have to
/// 
///     Modify AdCentral Enum
///     Modify AdMobSettings ZoneIDs struct
///     
/// This decoupling between the advertising settings and the game is important 
/// as it gives the game code the ability to plug in different ad networks
/// without making a dependency on their setup at the game level
/// </summary>
 
public class AdmobSettings : ScriptableObject
{
    /// <summary>
    /// Cached after the first Instance call for the rest of the run.
    /// </summary>
    private static AdmobSettings _current;
    
    public string androidInterstitialAd = string.Empty;
    public string androidRewardedAd = string.Empty;
    public string iOSInterstitialAd = string.Empty;
    public string iOSRewardedAd = string.Empty;

    
    [Serializable]
    public struct ZoneIDs{
        public string Ad1Launch;
        public string Ad2FreeGame;
        public string Ad3MoreGame;
        public string Ad4Trailers;
        public string Ad5Death;
        public string Ad6Powerup;

        /// <summary>
        /// Index matches the AdCentral.AdPlacements order: 0 is Ad1Launch and 5 is Ad6Powerup. Any
        /// other index returns null.
        /// </summary>
        public string this[int i] {
            get {
                switch (i) {
                case 0:
                    return Ad1Launch;
                case 1:
                    return Ad2FreeGame;
                case 2:
                    return Ad3MoreGame;
                case 3:
                    return Ad4Trailers;
                case 4:
                    return Ad5Death;
                case 5:
                    return Ad6Powerup;
                default:
                    return null;
                }
            }
        }

        /// <summary>
        /// Same order as the indexer, so GetAll()[i] equals this[i].
        /// </summary>
        public string[] GetAll() {
            
            return  new [] { 
                Ad1Launch,
                Ad2FreeGame,
                Ad3MoreGame,
                Ad4Trailers,
                Ad5Death,
                Ad6Powerup
            };
        }
    }

    /// <summary>
    /// Hidden in the Inspector but still serialized into the asset.
    /// </summary>
    [HideInInspector]
    public ZoneIDs zoneID;

    
    public string interstitialAd
    {
        get
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? iOSInterstitialAd : androidInterstitialAd;
        }
    }
    
    public string rewardedAd
    {
        get
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? iOSRewardedAd : androidRewardedAd;
        }
    }


    public static AdmobSettings Instance
    {
        get
        {
            if (_current == null)
            {
                // Loads by the resource name AdmobSettings. If no such asset exists, a blank
                // in-memory instance is used, with every id empty.
                _current = AdNetworkSettingsHelper.GetResourceInstance<AdmobSettings>(
                    "_FPSProject/Scripts/Advertisements",
                    "Resources",
                    "AdmobSettings",
                    "asset");
            }

            return _current;
        }
    }

    
    public string[] GetZoneIDs()
    {
        return zoneID.GetAll();
    }
}

using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// Ad mob settings.
/// 
/// Defines well-known names and paths.
/// 
/// Reads the new AdMobSettings file
/// This new file makes it easier to define ad network ids for all Ad Placements
/// 
/// By separating the Ad Ids into a different struct, developers can more easily
/// plug in new ad networks without merging or changing their Logic code
/// 
/// </summary>
 
public class AdMobSettings : ScriptableObject
{
    private const string settingsPathExceptFinalFolder = "RenvoNix/AdMobMediation/Scripts/Advertising";
    private const string resourcesFinalFolder = "Resources";
    private const string instanceName = "AdMobSettings";
    private const string assetExtension = "asset";

    private static AdMobSettings _current;

    public bool gameUsesInterstitials;
    public bool enableDebugLogging;

    public AdMobPerPlatformSettings androidSettings;
    public AdMobPerPlatformSettings iosSettings;
    
    /// <summary>
    /// Loaded once and cached. If no asset named AdMobSettings exists under a Resources folder, a
    /// blank instance is used with both flags false.
    /// </summary>
    public static AdMobSettings Instance
    {
        get
        {
            if (_current == null)
            {
                _current = AdNetworkSettingsHelper.GetResourceInstance<AdMobSettings>(
                    settingsPathExceptFinalFolder,
                    resourcesFinalFolder,
                    instanceName,
                    assetExtension);
            }

            return _current;
        }
    }

}

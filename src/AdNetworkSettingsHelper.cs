using UnityEngine;

/// <summary>
/// Ad network settings helper.
/// Method to assist all ad settings classes to ensure they are
/// Looking in the right places in the Resources folder for their config file.
/// 
/// Reads the new AdMobSettings file
/// </summary>
 
public static class AdNetworkSettingsHelper
{
    /// <summary>
    /// Loads the asset by resourceName from any Resources folder and never returns null. A missing
    /// or wrongly typed asset yields a new blank instance that is not saved.
    /// </summary>
    public static T GetResourceInstance<T>(
        string settingsPathExceptFinalFolder,
        string settingsFinalFolder,
        string resourceName,
        string extension) where T : ScriptableObject
    {

        T setting = Resources.Load(resourceName) as T;
        
        if (setting == null)
        {
            
            setting = ScriptableObject.CreateInstance<T>();
        }

        return setting;
    }
}

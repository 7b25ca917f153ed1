using UnityEngine;

public static class ScriptableObjectModifier
{

    /*
      Retrieves a ScriptableObject from Resources given its name.
      Returns a reference to the ScriptableObject if it exists, otherwise a newly created instance.
    */
    public static T GetResourceInstance<T>(string settingsPathExceptFinalFolder, string settingsFinalFolder, string resourceName, string extension) where T : ScriptableObject
    {
        T tempScriptableObjInstance = Resources.Load(resourceName) as T;
        
        // A missing resource and one of a different type both give null here. Either way a fresh
        // in-memory instance is returned, so callers never get null.
        if (tempScriptableObjInstance == null)
        {
            tempScriptableObjInstance = ScriptableObject.CreateInstance<T>();
        }

        return tempScriptableObjInstance;

    }
}

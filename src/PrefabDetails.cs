using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Names the prefab an object was made from. Prefabs are found by that name among all loaded
/// objects, inactive ones included.
/// </summary>
[Serializable]
public class PrefabDetails
{
    public string prefabName;

    /// <summary>
    /// Records the object's name less the suffixes Instantiate and duplication add, so
    /// "Zombie(Clone)" and "Zombie (2)" both name the prefab "Zombie".
    /// </summary>
    public void SetDetailsForPrefabOfObject(GameObject gameObject)
    {
        prefabName = Regex.Replace(gameObject.name, @"(\s*\((Clone|\d+)\))+$", "");
    }

    /// <summary>
    /// The first root object with the recorded name, or null. Placed copies sit under a parent, so
    /// they are not taken for the prefab.
    /// </summary>
    public GameObject FindPrefab()
    {
        return Resources.FindObjectsOfTypeAll<GameObject>().FirstOrDefault(go => go.name == prefabName && go.transform.parent == null);
    }

    public string ToHelpfulStringForMissingPrefab()
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            return "Missing prefab: none was recorded for this object";
        }
        return string.Format("Missing prefab '{0}': no loaded root object has that name", prefabName);
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-level counts, sent once by SendAnalytics.
/// </summary>
public class LevelAnalytics : MonoBehaviour
{
    public int deathAds;
    /// <summary>
    /// The wave reached, counted from 1; the horde manager raises it as each wave starts.
    /// </summary>
    public int waves = 1;
    public bool isLevelfinished;

    bool sent;

    public void SendAnalytics()
    {
        if (sent) return;
        sent = true;
        UnityEngine.Analytics.Analytics.CustomEvent("LevelAnalytics", new Dictionary<string, object>
        {
            { "Level", gameObject.scene.name },
            { "DeathAds", deathAds },
            { "Waves", waves },
            { "IsLevelFinished", isLevelfinished }
        });
    }
}

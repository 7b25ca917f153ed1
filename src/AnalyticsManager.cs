using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Session counters sent with the level analytics. Made on first use and kept across scenes.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    static AnalyticsManager s_Instance;

    public int m_NumberOfDeaths;
    public int m_NumberOfDeathWatches;
    public int m_NumberOfAmmoWatches;

    public static AnalyticsManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType<AnalyticsManager>();
            }
            if (s_Instance == null)
            {
                var go = new GameObject("AnalyticsManager");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<AnalyticsManager>();
            }
            return s_Instance;
        }
    }

    public void IncrementDeathWatches()
    {
        m_NumberOfDeathWatches++;
    }

    /// <summary>
    /// Reports a death video about to be watched, with the scene and the session's count so far.
    /// </summary>
    public void SendOffDeathVideos()
    {
        UnityEngine.Analytics.Analytics.CustomEvent("DeathVideoWatched", new Dictionary<string, object>
        {
            { "Level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name },
            { "NumberOfDeathWatches", m_NumberOfDeathWatches }
        });
    }
}

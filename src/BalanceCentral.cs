using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the game-balance values that the DeltaDNA engagement may override. Lives from the logo
/// scene on; a second copy destroys itself.
/// </summary>
public class BalanceCentral : MonoBehaviour
{
    public static BalanceCentral instance;

    /// <summary>
    /// Seconds of invulnerability after a revive; the engagement parameter
    /// "invulnerabilityDuration" replaces it.
    /// </summary>
    [SerializeField, Range(0, 20)]
    int invulnerabilityDuration = 3;

    // Set in Awake so the engagement answer, asked for in Start, already finds it.
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Reads the engagement's "parameters" object as JSON. Empty or malformed text, or a missing
    /// key, keeps the current values.
    /// </summary>
    public void UseNewSettings(string json)
    {
        var parameters = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
        object value;
        if (parameters != null && parameters.TryGetValue("invulnerabilityDuration", out value) && (value is long || value is double))
        {
            invulnerabilityDuration = Convert.ToInt32(value);
        }
        Debug.LogFormat("Balance settings: invulnerabilityDuration = {0}", invulnerabilityDuration);
    }

    public int GetInvulnerabilityDuration()
    {
        return invulnerabilityDuration;
    }
}

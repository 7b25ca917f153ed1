using UnityEngine;

/// <summary>
/// Whether the player may continue after dying without the revive. A run allows Restarts level
/// restarts; the death after the last one ends the run. The restarts spent are kept in PlayerPrefs.
/// </summary>
public static class PowerUp
{
    public const int Restarts = 2;
    const string RestartsUsedKey = "PowerUpRestartsUsed";
    static bool m_NoPowerUp;

    /// <summary>
    /// Spends a restart on this death, or records that none was left.
    /// </summary>
    public static void NoPowerUp()
    {
        int used = PlayerPrefs.GetInt(RestartsUsedKey);
        m_NoPowerUp = used >= Restarts;
        if (!m_NoPowerUp)
        {
            PlayerPrefs.SetInt(RestartsUsedKey, used + 1);
        }
    }

    public static bool GetNoPowerUp()
    {
        return m_NoPowerUp;
    }

    /// <summary>
    /// The run ended: the next run starts with every restart.
    /// </summary>
    public static void PlayerDied()
    {
        PlayerPrefs.SetInt(RestartsUsedKey, 0);
        m_NoPowerUp = false;
    }

    /// <summary>
    /// The level restarts on a spent restart; the next death is judged afresh.
    /// </summary>
    public static void Reset()
    {
        m_NoPowerUp = false;
    }
}

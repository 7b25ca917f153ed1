using UnityEngine;

/// <summary>
/// Mission time limits. The table lives here in code: one entry per level, level 1 first, in
/// seconds; indices past either end read the nearest entry.
/// </summary>
public static class TimeManager
{
    static readonly int[] m_SecondsRequired = { 180, 180, 240, 240, 300, 300, 360, 360, 420, 480 };

    public static int TimeRequire(int levelIndex)
    {
        return m_SecondsRequired[Mathf.Clamp(levelIndex, 0, m_SecondsRequired.Length - 1)];
    }

    /// <summary>
    /// The time a mission must be finished in as minutes and seconds, e.g. entry 0 gives "03:00".
    /// </summary>
    public static string FormatTimeRequire(int levelIndex)
    {
        return FormatTime(TimeRequire(levelIndex));
    }

    public static string FormatTime(float seconds)
    {
        int whole = Mathf.Max(0, (int)seconds);
        return string.Format("{0:00}:{1:00}", whole / 60, whole % 60);
    }
}

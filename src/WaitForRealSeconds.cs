using UnityEngine;

/// <summary>
/// Waits the given seconds of real time, so the wait also ends while Time.timeScale is 0.
/// </summary>
public class WaitForRealSeconds : CustomYieldInstruction
{
    private readonly float m_EndTime;

    public WaitForRealSeconds(float seconds)
    {
        m_EndTime = Time.realtimeSinceStartup + seconds;
    }

    public override bool keepWaiting
    {
        get { return Time.realtimeSinceStartup < m_EndTime; }
    }
}

using System;

/// <summary>
/// Receives the ad network's events. AdMobAdNetwork keeps only one client at a time.
/// </summary>
public interface AdMobEventClient
{
    void OnAdMobEvent(AdMobAdEvent eventType, EventArgs args);
}

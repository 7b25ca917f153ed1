/*
 * Serializable Vungle placement ids; empty ones are skipped when building mediation extras.
 */
using UnityEngine;

[System.Serializable]
public class AdMobVungleSettings
{
    public string interstialAdReferenceID;
    public string rewardedAdReferenceID;

}

/*
 * Boots the whole level on the Android platform and holds Fire1 for 3 s. It then checks start-up
 * state, the ammo left and that the level's enemy was killed.
 */
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void TheLevelBootsAndHoldingFireKillsTheEnemy()
    {
        Application.platform = RuntimePlatform.Android;
        LevelScene.Load();
        Stats enemy = Object.FindObjectOfType<Stats>();

        Input.SetButton("Fire1", true);
        EngineHost.Run(3f);
        Input.SetButton("Fire1", false);
        EngineHost.Run(1f);

        Assert.Equal("1", ReadLoadBVC.BVC);
        Assert.Equal(AdInitStatus.Initialized, AdMobAdNetwork.initStatus);
        // Firing opens at 1.2 s, so 1.8 s of holding at one shot a 0.1 s spends 18 of the 30
        // rounds.
        Assert.Equal("AMMO: 12/150", UIInformationManager.Instance.m_AmmoText.text);
        Assert.Equal(12, Object.FindObjectOfType<Weapon>().bulletsLeft);
        Assert.Equal(0f, enemy.hitPoints);
        AssertNoScriptErrors();
    }
}

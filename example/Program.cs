using System;
using UnityEngine;

/// <summary>
/// The start: boots the engine stand-in on Android, loads a level built in code, holds fire for
/// three seconds, releases it, and prints the HUD ammo text and the enemy's hit points each second.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Application.platform = RuntimePlatform.Android;
        LevelScene.Load();
        Stats enemy = UnityEngine.Object.FindObjectOfType<Stats>();
        for (int second = 1; second <= 5; second++)
        {
            Input.SetButton("Fire1", second <= 3);
            EngineHost.Run(1f);
            Console.WriteLine("t={0}s  {1}  enemy hit points: {2}", second, UIInformationManager.Instance.m_AmmoText.text, enemy.hitPoints);
        }
        Console.WriteLine("BVC {0}, ads {1}", ReadLoadBVC.BVC, AdMobAdNetwork.initStatus);
        return 0;
    }
}

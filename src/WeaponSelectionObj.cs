/*
 * Groups one weapon's image and ammo text so they serialize together.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[System.Serializable]
public class WeaponSelectionObj
{	
	public Image WeaponImg;

	public Text WeaponAmmo;
}

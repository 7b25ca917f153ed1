/*
 * Fires rockets while ammo lasts and the cooldown allows. Each shot spawns a rocket at positionr,
 * pushes it along the main camera's forward direction, plays the launch animation and sound,
 * updates the ammo label and blocks firing for shotDelayTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RocketLauncher : MonoBehaviour
{
	public GameObject rocketPrefab;
	public Transform positionr;
	public AudioClip launchsound;
	public Animation fire;
	public int rocketLaunchPower;
	public float shotDelayTime;
	public int rocketAmmo;
	public Text ammoText;
	public bool canFire = true;
	private float nextFire = 0;

	public void Fire()
	{
		if (canFire && rocketAmmo > 0)
		{
			GameObject newRocket = Instantiate(rocketPrefab, positionr.position, positionr.rotation);
			// ForceMode.Force applied once acts for one physics step, so the launch speed also
			// depends on the prefab's mass.
			newRocket.GetComponent<Rigidbody>().AddForce(Camera.main.transform.forward * rocketLaunchPower, ForceMode.Force);
			fire.GetComponent<Animation>().Play("rocketLaunchAnim");
			AudioSource.PlayClipAtPoint(launchsound, transform.position);
			canFire = false;
			rocketAmmo -= 1;
			ammoText.text = rocketAmmo.ToString();
			StartCoroutine(waitForNextShot());
		}
	}

	public IEnumerator waitForNextShot()
	{
		yield return new WaitForSeconds(shotDelayTime);
		canFire = true;
	}
}

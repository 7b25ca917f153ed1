/*
 * Polls trigger1 every checkTimer seconds and turns the lock indicator from red to green once
 * trigger1 is broken. The success sound plays a single time, and soundPlayed stops it from
 * repeating. OpenDoor plays the door clip and disables the component, which ends the polling.
 */
using UnityEngine;

public class openGate : MonoBehaviour
{
    FPSPlayer player;
    public BreakableObject trigger1;
 
    public Animation animz;
	public AudioClip successSound;
	
	bool soundPlayed;
 	public bool unlocked;
	
	float timeSinceCheck;
	public float checkTimer;
	public GameObject lockIndicator;

    void Start()
    {
        // With WrapMode.Once the clip plays through one time and stops instead of looping.
        animz["doorOpenSample1"].wrapMode = WrapMode.Once;
        lockIndicator.GetComponent<Renderer>().material.color = Color.red;

	    player = Locator.Get<FPSPlayer>();
    }

    void Update()
    {
        timeSinceCheck += Time.deltaTime;
        if (timeSinceCheck >= checkTimer)
        {
            Check();
            timeSinceCheck = 0;
        }
    }

    void Check()
    {
        if (trigger1.broken)
        {
            lockIndicator.GetComponent<Renderer>().material.color = Color.green;
            unlocked = true;
			if ( !soundPlayed )
			{
				player.GetComponent<AudioSource>().PlayOneShot( successSound, .45f );
				soundPlayed = true;
			}
        }
    }
	public void OpenDoor()
	{
		animz.Play("doorOpenSample1");
		enabled = false;
	}
}

/*
 * Takes the night-vision goggles and crouch button from the UI manager at Start, and Deactivate
 * hides whichever of them exists.
 */
using UnityEngine;

public class restartdeactivate : MonoBehaviour
{
	public GameObject nightCanvas;
	public GameObject crouchbutton;
	
	// Use this for initialization
	void Start ()
	{
		nightCanvas = Locator.Get<UIManager>().nightVisionGoggles;
		crouchbutton = Locator.Get<UIManager>().crouchButton;
	}

	public void Deactivate  ()
	{
		if (nightCanvas)
		{
			nightCanvas.SetActive(false);
		}
		if (crouchbutton)
		{
			crouchbutton.SetActive(false);
		}
	}
}

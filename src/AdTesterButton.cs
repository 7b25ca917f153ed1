using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Ad tester button.
/// 
/// Put this on a 'Ad Test' label in the game.
/// 
/// You will then be able to see and access options
/// in the ad test scene
/// </summary>
 
public class AdTesterButton : MonoBehaviour {

	/// <summary>
	/// A scene named AdTestScene must be in the build settings for this load to succeed.
	/// </summary>
	public void LoadAdTestScene () {
	    SceneManager.LoadScene("AdTestScene");
	}
}

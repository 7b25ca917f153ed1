using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Additive mode keeps the current level loaded and layers the "UIPointSystem" scene on top of it.
/// Single mode would unload the level.
/// </summary>
public class LoadLevelAdditive : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        //background ui points system
        SceneManager.LoadScene(sceneName: "UIPointSystem", mode: LoadSceneMode.Additive);
    }

    // Update is called once per frame
    private void Update()
    {
    }
}

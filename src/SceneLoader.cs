using UnityEngine;

/// <summary>
/// A loading screen: LoadAsync shows it and loads the scene in the background, resuming time so
/// the new scene does not start paused.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public void LoadAsync(string sceneName)
    {
        Time.timeScale = 1f;
        gameObject.SetActive(true);
        SceneManagement.LoadAsync(sceneName);
    }

    // LoadLevelOnClick sends this: the scene after the active one in build order, loaded the same way.
    public void LoadNextLevel()
    {
        Time.timeScale = 1f;
        gameObject.SetActive(true);
        SceneManagement.LoadAsync(SceneManagement.Index + 1);
    }
}

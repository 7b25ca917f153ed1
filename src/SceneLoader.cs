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
}

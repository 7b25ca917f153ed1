/*
 * Static wrappers over Unity's SceneManager that read the active scene and load scenes by build
 * index or name, either synchronously or asynchronously. Level detection works from the active
 * scene's name: a digit at index 5 marks a level and gives its number.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public static class SceneManagement
{
    public static int Index
    {
        get
        {
            return Active.buildIndex;
        }
    }

    /// <summary>
    /// Reads only the single character at index 5, so a scene named Level3 returns 3. Returns -1
    /// whenever IsLevel is false.
    /// </summary>
    public static int LevelIndex
    {
        get
        {
            if (!IsLevel)
            {
                return -1;
            }
            return int.Parse(Name[5].ToString());
        }
    }

    public static int SceneCountInBuildSettings
    {
        get
        {
            return SceneManager.sceneCountInBuildSettings;
        }
    }

    /// <summary>
    /// GetSceneByName searches only scenes that are currently loaded, so this gives Menu's build
    /// index only while Menu is loaded.
    /// </summary>
    public static int MenuIndex
    {
        get
        {
            return SceneManager.GetSceneByName("Menu").buildIndex;
        }
    }

    /// <summary>
    /// Returns the same value as SceneCountInBuildSettings.
    /// </summary>
    public static int Count
    {
        get
        {
            return SceneManager.sceneCountInBuildSettings;
        }
    }

    /// <summary>
    /// Names shorter than six characters are never levels, and this check also keeps Name[5] in
    /// range for LevelIndex.
    /// </summary>
    public static bool IsLevel
    {
        get
        {
            if (Name.Length < 6)
            {
                return false;
            }
            return char.IsNumber(Name[5]);
        }
    }

    public static bool IsTutorial
    {
        get
        {
            return (Name == "Tutorial");
        }
    }

    public static string Name
    {
        get
        {
            return Active.name;
        }
    }

    public static Scene Active
    {
        get
        {
            return SceneManager.GetActiveScene();
        }
    }

    /// <summary>
    /// These overloads without a mode load in Single mode, which replaces all open scenes.
    /// </summary>
    public static void Load(int sceneBuildIndex)
    {
        SceneManager.LoadScene(sceneBuildIndex);
    }

    public static void Load(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public static void Load(int sceneBuildIndex, LoadSceneMode mode)
    {
        SceneManager.LoadScene(sceneBuildIndex, mode);
    }

    public static void Load(string sceneName, LoadSceneMode mode)
    {
        SceneManager.LoadScene(sceneName, mode);
    }

    /// <summary>
    /// The async variants return the AsyncOperation so callers can poll its progress or hold back
    /// activation.
    /// </summary>
    public static AsyncOperation LoadAsync(int sceneBuildIndex)
    {
        return SceneManager.LoadSceneAsync(sceneBuildIndex);
    }

    public static AsyncOperation LoadAsync(string sceneName)
    {
        return SceneManager.LoadSceneAsync(sceneName);
    }

    public static AsyncOperation LoadAsync(int sceneBuildIndex, LoadSceneMode mode)
    {
        return SceneManager.LoadSceneAsync(sceneBuildIndex, mode);
    }

    public static AsyncOperation LoadAsync(string sceneName, LoadSceneMode mode)
    {
        return SceneManager.LoadSceneAsync(sceneName, mode);
    }
}

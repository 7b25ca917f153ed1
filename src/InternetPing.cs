using UnityEngine;

/// <summary>
/// Whether the device can reach the internet, checked every frame. Made on first use and kept
/// across scenes.
/// </summary>
public class InternetPing : MonoBehaviour
{
    private static InternetPing s_Instance;

    public bool m_InternetAvailable;

    public static InternetPing Instance
    {
        get
        {
            if (!s_Instance)
            {
                s_Instance = FindObjectOfType<InternetPing>();
            }

            if (!s_Instance)
            {
                GameObject go = new GameObject("InternetPing");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<InternetPing>();
            }

            return s_Instance;
        }
    }

    void Awake()
    {
        Check();
    }

    void Update()
    {
        Check();
    }

    void Check()
    {
        m_InternetAvailable = Application.internetReachability != NetworkReachability.NotReachable;
    }
}

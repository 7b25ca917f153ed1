using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD texts. Every frame the timer shows the time since the level loaded and the enemy text
/// the enemies still alive, so the pause screen can copy both. The level text is the level number.
/// </summary>
public class UIInformationManager : MonoBehaviour
{
    public static UIInformationManager Instance { get; private set; }

    public Text m_AmmoText;
    public Text m_ArmorText;
    public Text m_TimerText;
    public Text m_EnemyText;
    public Text m_LevelText;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Start()
    {
        m_LevelText.text = SceneManagement.IsLevel ? SceneManagement.LevelIndex.ToString() : string.Empty;
    }

    void Update()
    {
        m_TimerText.text = TimeManager.FormatTime(Time.timeSinceLevelLoad);
        EnemyManager enemyManager = Locator.Get<EnemyManager>();
        m_EnemyText.text = enemyManager ? enemyManager.Enemies.Length.ToString() : "0";
    }
}

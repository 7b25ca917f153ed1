using UnityEngine;

/// <summary>
/// Scores the level while it runs: an enemy that leaves EnemyManager's list counts as killed, and
/// the level is complete while every enemy met so far is down. Horde mode ends the level itself;
/// any other level ends here, opening the result screen, once it is complete.
/// </summary>
public class PointSystemManager : MonoBehaviour
{
    public const string OverallScoreKey = "OverallScore";
    public const int TimeBonusPerSecond = 10;

    public bool levelEndTriggered;
    public bool levelcomplete;
    [HideInInspector] public int enemiesKilled;
    [HideInInspector] public int timeBonusPoints;

    private int enemiesAlive;
    private bool isHorde;

    void Start()
    {
        isHorde = FindObjectOfType<ABTest_HordeModeManager>();
    }

    void Update()
    {
        EnemyManager enemyManager = Locator.Get<EnemyManager>();
        if (levelEndTriggered || !enemyManager)
        {
            return;
        }
        int alive = enemyManager.Enemies.Length;
        if (alive < enemiesAlive)
        {
            enemiesKilled += enemiesAlive - alive;
        }
        enemiesAlive = alive;
        levelcomplete = enemiesKilled > 0 && alive == 0;
        if (levelcomplete && !isHorde)
        {
            levelEndTriggered = true;
            SetTimeBonusPoints();
            ResultScreenController resultsUI = Locator.Get<ResultScreenController>();
            if (resultsUI)
            {
                resultsUI.Open();
            }
            levelcomplete = false;
        }
    }

    /// <summary>
    /// TimeBonusPerSecond points for each whole second left of the level's time limit.
    /// </summary>
    public void SetTimeBonusPoints()
    {
        float secondsLeft = TimeManager.TimeRequire(SceneManagement.LevelIndex - 1) - Time.timeSinceLevelLoad;
        timeBonusPoints = Mathf.Max(0, (int)secondsLeft) * TimeBonusPerSecond;
    }

    public void SetOverallScore(int score)
    {
        PlayerPrefs.SetInt(OverallScoreKey, score);
    }
}

using UnityEngine;

/// <summary>
/// The result screen's figures. GetScores reads the level's PointSystemManager: Scores holds
/// enemy blocks, level bonus, time bonus, difficulty bonus and their total, in that order.
/// </summary>
public class UIPoitSystemController : MonoBehaviour
{
    public const int PointsPerEnemy = 100;
    public const int PointsPerLevel = 500;
    public const int PointsPerDifficulty = 250;
    public const int PointsPerGold = 100;

    public int[] Scores = new int[5];
    public int cubesCollected;
    public int gold;
    public int level;
    public bool highscoreFlag;
    public int overAllScore;
    /// <summary>
    /// 0 for levels 1-3, 1 for levels 4-6, 2 beyond; the result screen shows one star more.
    /// </summary>
    public int dificulty;

    /// <summary>
    /// One enemy block per enemy killed, one gold per PointsPerGold points of the total. A total
    /// above the level's stored best becomes the new best and sets highscoreFlag.
    /// </summary>
    public void GetScores()
    {
        PointSystemManager points = Locator.Get<PointSystemManager>();
        level = SceneManagement.LevelIndex;
        cubesCollected = points ? points.enemiesKilled : 0;
        dificulty = Mathf.Clamp((level - 1) / 3, 0, 2);
        Scores[0] = cubesCollected * PointsPerEnemy;
        Scores[1] = Mathf.Max(level, 0) * PointsPerLevel;
        Scores[2] = points ? points.timeBonusPoints : 0;
        Scores[3] = dificulty * PointsPerDifficulty;
        Scores[4] = Scores[0] + Scores[1] + Scores[2] + Scores[3];
        gold = Scores[4] / PointsPerGold;
        string highscoreKey = "Highscore" + level;
        highscoreFlag = Scores[4] > PlayerPrefs.GetInt(highscoreKey);
        if (highscoreFlag)
        {
            PlayerPrefs.SetInt(highscoreKey, Scores[4]);
        }
        overAllScore = PlayerPrefs.GetInt(PointSystemManager.OverallScoreKey);
    }
}

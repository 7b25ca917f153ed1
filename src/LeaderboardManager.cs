using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Signs in to Google Play Games, submits level scores and lists the top scores of the current
/// leaderboard in scoresText.
/// </summary>
public class LeaderboardManager : MonoBehaviour
{
    /// <summary>
    /// Set by the result screen for each level before a score is submitted or loaded.
    /// </summary>
    public string leaderboardID;

    [SerializeField] private Text scoresText;
    [SerializeField] private int rowCount = 10;

    /// <summary>
    /// Does nothing when already signed in.
    /// </summary>
    public void LogIn()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated()) return;
        PlayGamesPlatform.Instance.Authenticate(success => Debug.LogFormat("Leaderboard sign-in: {0}", success));
    }

    /// <summary>
    /// Dropped, with a warning, while signed out.
    /// </summary>
    public void AddScore(long score, string id)
    {
        PlayGamesPlatform.Instance.ReportScore(score, id, success =>
        {
            if (!success) Debug.LogWarningFormat("Score {0} not submitted to {1}", score, id);
        });
    }

    public void ClearLeaderboard()
    {
        if (scoresText) scoresText.text = string.Empty;
    }

    /// <summary>
    /// Writes one "rank. score" line per entry, top scores first.
    /// </summary>
    public void LoadScores(LeaderboardTimeSpan timeSpan)
    {
        PlayGamesPlatform.Instance.LoadScores(leaderboardID, LeaderboardStart.TopScores, rowCount,
            LeaderboardCollection.Public, timeSpan, data =>
            {
                if (!scoresText || !data.Valid) return;
                var lines = new StringBuilder();
                foreach (PlayGamesScore score in data.Scores)
                {
                    lines.AppendLine(score.rank + ". " + score.value);
                }
                scoresText.text = lines.ToString();
            });
    }

    public void OnShowLeaderBoard()
    {
        LogIn();
        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
    }
}

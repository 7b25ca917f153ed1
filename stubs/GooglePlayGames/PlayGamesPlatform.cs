// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): plain sign-in and leaderboards held in memory for the one local player.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan { AllTime = 3 }
    public enum LeaderboardStart { TopScores = 1 }
    public enum LeaderboardCollection { Public = 1 }

    public class LeaderboardScoreData
    {
        public bool Valid;
        public PlayGamesScore[] Scores = new PlayGamesScore[0];
    }
}

namespace GooglePlayGames
{
    public class PlayGamesScore
    {
        public long value;
        public int rank;
    }

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        /// <summary>Host only (not the service's API): whether sign-in succeeds.</summary>
        public bool SignInSucceeds = true;
        /// <summary>Host only: the leaderboards whose UI was shown, in order.</summary>
        public readonly List<string> ShownLeaderboards = new List<string>();
        /// <summary>Best score per leaderboard; every time span sees the same all-time best.</summary>
        public readonly Dictionary<string, long> BestScores = new Dictionary<string, long>();
        bool m_Authenticated;

        /// <summary>Host only: a fresh, signed-out service.</summary>
        public static void HostReset() { Instance = new PlayGamesPlatform(); }

        public bool IsAuthenticated() { return m_Authenticated; }

        public void Authenticate(Action<bool> callback)
        {
            m_Authenticated = SignInSucceeds;
            Debug.Log("[PlayGames] Sign-in " + (m_Authenticated ? "succeeded" : "failed"));
            callback?.Invoke(m_Authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // A score for no leaderboard is refused, as the service answers an unknown id.
            bool accepted = m_Authenticated && !string.IsNullOrEmpty(board);
            if (accepted)
            {
                long best;
                if (!BestScores.TryGetValue(board, out best) || score > best) BestScores[board] = score;
            }
            callback?.Invoke(accepted);
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            var data = new LeaderboardScoreData { Valid = m_Authenticated };
            long best;
            if (m_Authenticated && rowCount > 0 && leaderboardId != null && BestScores.TryGetValue(leaderboardId, out best))
                data.Scores = new[] { new PlayGamesScore { value = best, rank = 1 } };
            callback(data);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            if (!m_Authenticated) { Debug.LogWarning("[PlayGames] ShowLeaderboardUI while signed out"); return; }
            ShownLeaderboards.Add(leaderboardId);
            Debug.Log("[PlayGames] Showing leaderboard " + leaderboardId);
        }
    }
}

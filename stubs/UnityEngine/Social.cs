// Stand-in for the Unity engine's Social API (Game Center / Play Games front): a local player who
// always signs in, leaderboard scores and achievement progress kept in memory, and log lines
// instead of the platform's screens.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static LocalUser user = new LocalUser();
        private static readonly Dictionary<string, List<IScore>> scores = new Dictionary<string, List<IScore>>();
        private static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            List<IScore> board;
            IScore[] loaded = scores.TryGetValue(leaderboardID, out board) ? board.ToArray() : new IScore[0];
            Debug.Log("Social: loaded " + loaded.Length + " scores for " + leaderboardID);
            if (callback != null)
                callback(loaded);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.ContainsKey(board))
                scores[board] = new List<IScore>();
            scores[board].Add(new Score { leaderboardID = board, value = score });
            if (callback != null)
                callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements[achievementID] = progress;
            Debug.Log("Social: achievement " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture) + "%");
            if (callback != null)
                callback(true);
        }

        public static ILeaderboard CreateLeaderboard()
        {
            return new Leaderboard();
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard UI shown");
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements UI shown");
        }

        internal static void Reset()
        {
            user = new LocalUser();
            scores.Clear();
            achievements.Clear();
        }

        private class LocalUser : ILocalUser
        {
            public string userName
            {
                get { return "LocalPlayer"; }
            }

            public string id
            {
                get { return "local"; }
            }

            public bool underage
            {
                get { return false; }
            }

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: signed in " + userName);
                if (callback != null)
                    callback(true);
            }
        }

        private class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
        }

        private class Leaderboard : ILeaderboard
        {
            public string id { get; set; }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        string id { get; }
        bool underage { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string leaderboardID { get; }
        long value { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
    }
}

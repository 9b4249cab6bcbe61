// Stand-in for the Unity engine's Social API (Game Center / Play Games front): a local player who
// always signs in, an empty leaderboard, reports that succeed without being kept, and log lines
// instead of the platform's screens.
using System;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's IScore, which carries a score's value, player id, date, rank and leaderboard
    /// id, this one has no members, so nothing can be read from a score.
    /// </summary>
    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            Debug.Log("Social: loaded 0 scores for " + leaderboardID);
            if (callback != null)
                callback(new IScore[0]);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social: score " + score + " on " + board);
            if (callback != null)
                callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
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
    }

    /// <summary>
    /// Only id here; Unity's ILeaderboard also has the scores, range, scopes and LoadScores.
    /// </summary>
    public interface ILeaderboard
    {
        string id { get; set; }
    }
}

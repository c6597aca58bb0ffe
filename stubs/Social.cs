/*
 * Stand-in for Unity's Social API: the platform and local-user interfaces, and the static Social
 * class that hands each call on to the active platform (null until a platform is activated).
 */
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active; }
            set { active = value; }
        }

        public static ILocalUser localUser
        {
            get { return active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            active.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowLeaderboardUI()
        {
            active.ShowLeaderboardUI();
        }
    }
}

/*
 * Stand-in for the Google Play Games plug-in (a sign-in service, not rebuilt): a client
 * configuration with its builder, and a Social platform whose sign-in succeeds while the device
 * is reachable. Reported scores, achievement progress and shown leaderboards are kept for the
 * host to read.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        private bool enableSavedGames;

        private PlayGamesClientConfiguration(bool enableSavedGames)
        {
            this.enableSavedGames = enableSavedGames;
        }

        public bool EnableSavedGames
        {
            get { return enableSavedGames; }
        }

        public class Builder
        {
            private bool enableSavedGames;

            public Builder EnableSavedGames()
            {
                enableSavedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(enableSavedGames);
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private PlayGamesClientConfiguration configuration;
        private PlayGamesLocalUser user = new PlayGamesLocalUser();
        private Dictionary<string, long> scores = new Dictionary<string, long>();
        private Dictionary<string, double> achievements = new Dictionary<string, double>();
        private int leaderboardShownCount;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public static PlayGamesPlatform Instance
        {
            // Null in this stub until InitializeInstance runs. The real plug-in's getter builds an
            // instance with a default configuration.
            get { return instance; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            instance = new PlayGamesPlatform(config);
        }

        public static void Activate()
        {
            Social.Active = instance;
        }

        public PlayGamesClientConfiguration Configuration
        {
            get { return configuration; }
        }

        public Dictionary<string, long> Scores
        {
            get { return scores; }
        }

        public Dictionary<string, double> Achievements
        {
            get { return achievements; }
        }

        public int LeaderboardShownCount
        {
            get { return leaderboardShownCount; }
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback(false);
                return;
            }

            scores[board] = score;
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback(false);
                return;
            }

            achievements[achievementID] = progress;
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            // Only counts the call here. The real plug-in shows the leaderboard screen.
            leaderboardShownCount++;
        }

        private class PlayGamesLocalUser : ILocalUser
        {
            private bool isAuthenticated;

            public bool authenticated
            {
                get { return isAuthenticated; }
            }

            public void Authenticate(Action<bool> callback)
            {
                // Succeeds on network reachability alone in this stub, with no sign-in dialog or
                // account check as in the real plug-in.
                bool success = Application.internetReachability != NetworkReachability.NotReachable;
                if (success)
                {
                    isAuthenticated = true;
                }

                callback(success);
            }
        }
    }
}

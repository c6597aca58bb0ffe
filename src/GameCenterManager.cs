/*
 * Connects to Google Play Games through Unity's Social API. Start configures and activates the
 * platform with saved games enabled and signs the player in. Each report method checks thresholds
 * set in the inspector and then reports an achievement or a leaderboard score. Every platform call
 * is gated by isAuthenticated, which is always false under COPPA behaviour, so reports are dropped
 * for those players. A successful sign-in raises OnAuthentication and initialises CloudManager.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterManager : SingletonMonoBehaviour<GameCenterManager>
{
    private const string LB_HIGH_SCORE = "highscore";

    public const string ACH_MASTER = "master";
    public const string ACH_ACE = "ace";

    public const string ACH_PROMENADE = "promenade";
    public const string ACH_RIDE = "ride";
    public const string ACH_MARATHON = "marathon";

    public const string ACH_RELENTLESS = "relentless";

    public const string ACH_COLLECTOR = "collector";

    private string LeaderboardHighscoreID
    {
        get { return BundlePrefixAbstract<BundlePrefixResources>.LeaderboardIDPrefix() + LB_HIGH_SCORE; }
    }

    private string AchievementPrefixID
    {
        get { return BundlePrefixAbstract<BundlePrefixResources>.AchievementIDPrefix(); }
    }

    [SerializeField] private KeyStringDict GPGSAchievements;

    [SerializeField] private int masterScore;
    [SerializeField] private int aceScore;

    [SerializeField] private int promenadeScore;
    [SerializeField] private int rideScore;
    [SerializeField] private int marathonScore;

    [SerializeField] private int relentlessTries;

    [SerializeField] private int collectorCharactersCount;

    public static event Action<bool> OnAuthentication;

    /// <summary>
    /// Returns false under COPPA behaviour before asking the platform, so no platform sign-in state
    /// is read for those players.
    /// </summary>
    private bool isAuthenticated
    {
        get
        {
            if (COPPAManager.Instance.IsCoppaBehaviour)
                return false;

            return Social.localUser.authenticated;
        }
    }

    private void Start()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        // Activate after InitializeInstance makes Play Games the active Social platform, which
        // every Social call below relies on.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        if (!isAuthenticated)
        {
            LoginUser();
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// When not authenticated it tries to sign in instead of showing the UI; the leaderboard is not
    /// opened after that sign-in completes.
    /// </summary>
    public void OpenLeaderboard()
    {
        if (!isAuthenticated)
        {
            LoginUser();
        }
        else
        {
            Social.ShowLeaderboardUI();
        }
    }

    public void LoginUser()
    {
        if (!COPPAManager.Instance.IsCoppaBehaviour)
        {
            // Subscribers hear the result, success or failure, before CloudManager is initialised.
            Social.localUser.Authenticate((bool success) =>
            {
                if (OnAuthentication != null) OnAuthentication(success);
                if (success)
                {
                    CloudManager.Initialize();
                }
            });
        }

        else
        {
            return;
        }
    }

    public void ReportLeaderboardScore(int s)
    {
        if (isAuthenticated)
        {
            string leaderboardId = LeaderboardHighscoreID;

            leaderboardId = "LEADERBOARD_ID_PLACEHOLDER";

            Social.ReportScore(s, leaderboardId, (bool success) => { });
        }
    }

    /// <summary>
    /// The checks are independent, so one score at or above both thresholds reports both
    /// achievements.
    /// </summary>
    public void ReportAchievementHighScore(int highScore)
    {
        if (highScore >= masterScore)
        {
            ReportAchievementProgress(ACH_MASTER);
        }

        if (highScore >= aceScore)
        {
            ReportAchievementProgress(ACH_ACE);
        }
    }

    public void ReportAchievementTotalScore(int totalScore)
    {
        if (totalScore >= promenadeScore) ReportAchievementProgress(ACH_PROMENADE);
        if (totalScore >= rideScore) ReportAchievementProgress(ACH_RIDE);
        if (totalScore >= marathonScore) ReportAchievementProgress(ACH_MARATHON);
    }

    public void ReportAchievementTries(int triesCount)
    {
        if (triesCount >= relentlessTries)
        {
            ReportAchievementProgress(ACH_RELENTLESS);
        }
    }

    public void ReportCharactersCount(int characterCount)
    {
        if (characterCount >= collectorCharactersCount)
        {
            ReportAchievementProgress(ACH_COLLECTOR);
        }
    }

    /// <summary>
    /// The platform ID is the prefix plus the postfix unless GPGSAchievements maps the postfix to
    /// an explicit ID; with no entry for "ride" it is AchievementIDPrefix() + "ride". Progress 100
    /// reports the achievement as complete. The postfix is then appended to the pipe-separated
    /// AchievementsUnlockedSet when that string does not already contain it.
    /// </summary>
    public void ReportAchievementProgress(string postfix)
    {
        if (isAuthenticated)
        {
            string reportProgressAchievement = AchievementPrefixID + postfix;

            string value;
            if (GPGSAchievements.TryGetValue(postfix, out value))
            {
                reportProgressAchievement = value;
            }

            Debug.Log("Report progress: " + reportProgressAchievement);

            Social.ReportProgress(reportProgressAchievement, 100, (bool success) => { });
            if (!StatisticsManager.Instance.AchievementsUnlockedSet.Contains(postfix))
            {
                StatisticsManager.Instance.AchievementsUnlockedSet += "|" + postfix;
            }
        }
    }

    [Serializable]
    public class KeyToValue : SerializablePair<string, string>
    {
    }

    /// <summary>
    /// Inspector-editable map from an achievement postfix to the platform's achievement ID.
    /// </summary>
    [Serializable]
    public class KeyStringDict : SerializableDictionary<KeyToValue, string, string>
    {
    }
}

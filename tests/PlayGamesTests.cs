/*
 * Tests of Google Play Games: the sign-in at start, the leaderboard and the achievement reports.
 */
using System.Collections.Generic;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives sign-in and reporting through GameCenterManager and reads the results from
/// PlayGamesPlatform.Instance: authentication, how often the leaderboard was shown, and the scores
/// and achievements stored by id. Reload clears CloudManager's static flag, sets network
/// reachability and rebuilds the scene. It then sets the COPPA flag and runs one frame, recording
/// each OnAuthentication result in signIns. The tests that do not reload run on the base class's
/// online, non-COPPA scene.
/// </summary>
public class PlayGamesTests : SceneTest
{
    /// <summary>
    /// Named achievements are reported under this prefix plus the name, as "ride" becomes Prefix +
    /// "ride".
    /// </summary>
    private const string Prefix = "com.example.game.achievement.";
    /// <summary>
    /// OnAuthentication results raised during Reload frames, in order.
    /// </summary>
    private readonly List<bool> signIns = new List<bool>();

    [Fact]
    public void StartSignsInUnlessOfflineOrUnderCoppa()
    {
        Reload(online: true, coppa: false);
        Assert.True(CloudManager.IsInitialized);
        Assert.True(PlayGamesPlatform.Instance.Configuration.EnableSavedGames);
        Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);
        Reload(online: false, coppa: false);
        Assert.False(CloudManager.IsInitialized);
        Reload(online: true, coppa: true);
        Assert.False(PlayGamesPlatform.Instance.localUser.authenticated);
        // Three loads give only two reports: true from the first load, then a single false.
        Assert.Equal(new[] { true, false }, signIns);
    }

    [Fact]
    public void OpenLeaderboardSignsInThenShowsIt()
    {
        // The scene starts offline, so nobody is signed in; the network comes back before the
        // leaderboard is opened.
        Reload(online: false, coppa: false);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The first call only signs in; the leaderboard is shown on the second call.
        GameCenterManager.Instance.OpenLeaderboard();
        Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);
        Assert.Equal(0, PlayGamesPlatform.Instance.LeaderboardShownCount);
        GameCenterManager.Instance.OpenLeaderboard();
        Assert.Equal(1, PlayGamesPlatform.Instance.LeaderboardShownCount);
    }

    [Fact]
    public void ReportLeaderboardScoreReportsIt()
    {
        GameCenterManager.Instance.ReportLeaderboardScore(1500);
        // The score is stored as a long under the leaderboard's id.
        Assert.Equal(1500L, PlayGamesPlatform.Instance.Scores["LEADERBOARD_ID_PLACEHOLDER"]);
    }

    [Fact]
    public void ThresholdReportsReportEachReachedAchievement()
    {
        GameCenterManager.Instance.ReportAchievementHighScore(2000);
        GameCenterManager.Instance.ReportAchievementTotalScore(10000);
        GameCenterManager.Instance.ReportAchievementTries(99);
        GameCenterManager.Instance.ReportCharactersCount(5);
        // Keys must come in report order; the characters-count achievement has no Prefix.
        string[] reported = { Prefix + "master", Prefix + "ace", Prefix + "promenade", Prefix + "ride", "achievement_collector" };
        Assert.Equal(reported, PlayGamesPlatform.Instance.Achievements.Keys);
    }

    [Fact]
    public void ReportAchievementProgressReportsAndRecordsOnce()
    {
        GameCenterManager.Instance.ReportAchievementProgress("ride");
        GameCenterManager.Instance.ReportAchievementProgress("ride");
        Assert.Equal(100, PlayGamesPlatform.Instance.Achievements[Prefix + "ride"]);
        // Two calls record "ride" once, with a leading bar.
        Assert.Equal("|ride", StatisticsManager.Instance.AchievementsUnlockedSet);
    }

    [Fact]
    public void NothingIsReportedUnderCoppaOrSignedOut()
    {
        // COPPA is switched on directly in the live scene, without a reload.
        Scene.Set(COPPAManager.Instance, "isCoppaBehaviour", true);
        GameCenterManager.Instance.ReportLeaderboardScore(1500);
        GameCenterManager.Instance.ReportAchievementProgress("ride");
        Assert.Empty(PlayGamesPlatform.Instance.Scores);
        Assert.Empty(PlayGamesPlatform.Instance.Achievements);
        Reload(online: false, coppa: false);
        GameCenterManager.Instance.ReportAchievementProgress("ride");
        // Offline, the progress call must not add the name to the unlocked set.
        Assert.Equal("", StatisticsManager.Instance.AchievementsUnlockedSet);
    }

    private void Reload(bool online, bool coppa)
    {
        // CloudManager's flag is static with no reset: clear it so only this load can set it.
        typeof(CloudManager).GetField("isInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        Application.internetReachability = online
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        Scene reloaded = new Scene();
        // The flag is set after the scene is built but before its first frame, so start-up code
        // sees it.
        Scene.Set(COPPAManager.Instance, "isCoppaBehaviour", coppa);
        // The event is static, so the handler is attached only for this frame; removing it stops
        // later loads from adding to this instance's list.
        GameCenterManager.OnAuthentication += signIns.Add;
        reloaded.Frame();
        GameCenterManager.OnAuthentication -= signIns.Add;
    }
}

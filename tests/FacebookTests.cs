/*
 * Tests of FBManager: the daily-challenge bots, the login with its one-time reward, friends, rivals and scores.
 */
using System.Linq;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using Xunit;

public class FacebookTests : SceneTest
{
    /// <summary>
    /// Seeds the profile and the fake account: player "1" (Alex) with three friends. Their scores,
    /// 205, 150 and 215, sit around the DailyScore 180, and the rival asserts below depend on those
    /// numbers. Coins start at 10, so each login reward shows up as a rise of 50.
    /// </summary>
    protected override void Prepare()
    {
        PlayerPrefs.SetInt("Level", 5);
        PlayerPrefs.SetInt("AverageScore", 200);
        PlayerPrefs.SetInt("HighScore", 1500);
        PlayerPrefs.SetInt("DailyScore", 180);
        PlayerPrefs.SetInt("Coins", 10);
        FB.Account = Account("1", "Alex", 0);
        FB.Account.friends.Add(Account("2", "Sam", 205));
        FB.Account.friends.Add(Account("3", "Kim", 150));
        FB.Account.friends.Add(Account("4", "Lee", 215));
    }

    [Fact]
    public void AwakeMakesSavedBotsAndEndsTheSession()
    {
        FBManager manager = FBManager.Instance;
        Assert.Equal(300, manager.botNames.Count);
        Assert.DoesNotContain(manager.botNames, name => name.StartsWith("ui."));
        // With AverageScore 200, the saved daily-challenge bots are expected at 190, 210 and 230,
        // and the string saved in StatisticsManager must match FBManager's own rendering of them.
        Assert.Equal(new[] { 190, 210, 230 }, manager.fakeFBUsers.Select(bot => bot.score));
        string saved = StatisticsManager.Instance.DailyChallengeBots;
        Assert.Equal(manager.DataToString(manager.fakeFBUsers), saved);
        StatisticsManager.Instance.SessionGamesCount = 4;
        StatisticsManager.Instance.AverageScore = 20;
        // The first frame of a new scene is expected to log the ended session with its game count
        // of 4, and the count is then expected to be reset to 0.
        string log = Console(() => new Scene().Frame());
        Assert.Matches("session_ended .*SessionGamesCount=4", log);
        Assert.Equal(0, StatisticsManager.Instance.SessionGamesCount);
        // The reloaded scene is expected to restore the saved bots unchanged.
        Assert.Equal(saved, FBManager.Instance.DataToString(FBManager.Instance.fakeFBUsers));
        StatisticsManager.Instance.IsDailyChallengeCompleted = true;
        new Scene().Frame();
        // Once the daily challenge is marked completed, the next scene is expected to make fresh
        // bots with other scores instead of reloading the saved ones.
        Assert.Equal(new[] { 95, 105, 115 }, FBManager.Instance.fakeFBUsers.Select(bot => bot.score));
    }

    [Fact]
    public void LogInBuildsFriendsAndRivalsAndPaysTheRewardOnce()
    {
        FBManager manager = FBManager.Instance;
        manager.FBLogIn();
        Play(scene);
        FacebookUser me = manager.myFbUser;
        // 10 starting coins plus the 50 coin login reward.
        Assert.Equal(60, StatisticsManager.Instance.Coins);
        Assert.Equal(new[] { "1", "Alex", "1.png" }, new[] { me.id, me.name, me.pictureUrl });
        // The player's own score is the DailyScore 180, while the high score 1500 is what gets
        // posted to the account.
        Assert.Equal(180, me.score);
        Assert.Equal(new[] { "Sam 205", "Kim 150", "Lee 215" }, manager.fbUsers.Select(user => user.name + " " + user.score));
        Assert.Equal(1500, FB.Account.score);
        TextMeshProUGUI[] rows = FBLeaderboardManager.Instance.GetComponentsInChildren<TextMeshProUGUI>();
        Assert.Equal(new[] { "ME", "Sam", "Kim", "Lee" }, rows.Select(row => row.text));
        // The first leaderboard row ("ME") is expected to belong to the object stored as the
        // player's fbldb.
        Assert.Same(rows[0].transform.parent.gameObject, me.fbldb);
        // Sam (205) and Lee (215) qualify as rivals but Kim (150) does not, and the first bot
        // fills the third place.
        Assert.Equal(new[] { manager.fbUsers[0], manager.fbUsers[2], manager.fakeFBUsers[0] }, manager.elegibleFBusers);
        GameManager.Instance.CurrentGameState = GameState.Characters;
        manager.FBLogIn();
        Play(scene);
        // A second login on the characters screen, with the profile already logged in, leaves the
        // coins at 60.
        Assert.Equal(60, StatisticsManager.Instance.Coins);
        // A new profile tapping login on the characters screen while the session is open is paid once.
        StatisticsManager.Instance.IsLoggedToFacebook = false;
        manager.FBLogIn();
        Play(scene);
        Assert.Equal(110, StatisticsManager.Instance.Coins);
    }

    [Fact]
    public void LogInOfflineShowsTheNoInternetPopup()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        FBManager.Instance.FBLogIn();
        Play(scene);
        GenericPanelPopup popup = UIManager.Instance.GetMenu<GenericPanelPopup>();
        Assert.True(popup.gameObject.activeSelf);
        TextMeshProUGUI[] labels = popup.GetComponentsInChildren<TextMeshProUGUI>();
        // Title, message and button label of the offline popup, in the order they sit under the
        // popup.
        Assert.Equal(new[] { "No internet", "Check your connection and try again.", "OK" }, labels.Select(label => label.text));
        Assert.Null(FBManager.Instance.myFbUser);
    }

    [Fact]
    public void LoginRewardGivesItemsAndTheCop()
    {
        FBManager.Instance.GiveLoginFBReward();
        StatisticsManager stats = StatisticsManager.Instance;
        // 10 + 50 = 60 coins, plus one headstart, one revive token and the cloud-saved gift flag
        // set to 1.
        Assert.Equal(new[] { 60, 1, 1, 1 }, new[] { stats.Coins, stats.Headstarts, stats.ReviveTokens, stats.IsFacebookGiftCloudSaved });
        NewCharacterPopUp popup = UIManager.Instance.GetMenu<NewCharacterPopUp>();
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("Cop", popup.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal("1", UIManager.Instance.GetMenu<ResultPanel>().GetComponentInChildren<TextMeshProUGUI>().text);
        CharacterPanel panel = UIManager.Instance.GetMenu<CharacterPanel>();
        // The reward is expected to unlock the Cop with 100 tokens, show its cloned skin, and swap
        // the panel's Facebook view for the unlocked one.
        Assert.Equal(100, panel.CopChar.Tokens);
        Assert.Equal("Cop(Clone)", panel.Skin.name);
        Assert.False(panel.FacebookObject.activeSelf);
        Assert.True(panel.UnloCkedView.activeSelf);
    }

    [Fact]
    public void RivalsAreFriendsStrictlyInsideTheWindowToppedUpWithBots()
    {
        FBManager manager = FBManager.Instance;
        foreach (int score in new[] { 190, 191, 220 })
        {
            manager.fbUsers.Add(new FacebookUser(null, "Friend", score, null, true, -1, -1));
        }
        manager.CheckFBUsersAvailability();
        // Before login no friend qualifies, even though scores were added.
        Assert.Empty(manager.elegibleFBusers);
        FB.LogInWithReadPermissions(null, null);
        scene.Frame();
        manager.CheckFBUsersAvailability();
        // Of the added friends with 190, 191 and 220, only 191 is expected to qualify, so both 190
        // and 220 fall outside the window; two bots then fill the remaining places.
        Assert.Equal(new[] { manager.fbUsers[1], manager.fakeFBUsers[0], manager.fakeFBUsers[1] }, manager.elegibleFBusers);
    }

    [Fact]
    public void SetScorePostsTheHighScoreOnlyWhenLoggedIn()
    {
        FBManager.Instance.SetScore();
        // Without a login the account score stays at its seeded 0.
        Assert.Equal(0, FB.Account.score);
        FB.LogInWithReadPermissions(null, null);
        scene.Frame();
        FBManager.Instance.SetScore();
        scene.Frame();
        // After the login frame the posted score is the HighScore 1500 from Prepare.
        Assert.Equal(1500, FB.Account.score);
    }

    [Fact]
    public void LogInCompletesWhenNoBotsAreMade()
    {
        // No new bots: level 2 makes none, then level 5 reloads the saved ones.
        foreach (int level in new[] { 2, 5 })
        {
            StatisticsManager.Instance.Level = level;
            Scene reloaded = new Scene();
            FBManager.Instance.FBLogIn();
            Play(reloaded);
            // Each pass builds a fresh scene for its level, then expects the player's leaderboard
            // row to exist and Sam and Lee to lead the rivals.
            Assert.NotNull(FBManager.Instance.myFbUser.fbldb);
            Assert.Equal(new[] { "Sam", "Lee" }, FBManager.Instance.elegibleFBusers.Take(2).Select(user => user.name));
        }
    }

    /// <summary>
    /// Advances the given scene by five frames; the login tests make their asserts only after these
    /// frames.
    /// </summary>
    private static void Play(Scene played)
    {
        for (int i = 0; i < 5; i++)
        {
            played.Frame();
        }
    }

    private static FacebookAccount Account(string id, string firstName, int score)
    {
        FacebookAccount account = new FacebookAccount();
        account.id = id;
        account.firstName = firstName;
        // The picture URL is the id followed by ".png", which is why player "1" is expected to
        // show "1.png".
        account.pictureUrl = id + ".png";
        account.score = score;
        return account;
    }
}

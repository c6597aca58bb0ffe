/*
 * Runs the Facebook side of the social layer. Awake derives a score window from the player's
 * average score, prepares three daily-challenge bots and starts the SDK. Once the player is logged
 * in, a chain of callbacks (login, publish permissions, AskUserFriends, ConstructUserFriends) pays
 * the one-time login reward, posts the high score and builds the player and friend list. It then
 * hands off to the leaderboard and the score picker. CheckFBUsersAvailability picks rivals whose
 * scores fall in the window and tops them up with bots, which are saved as JSON in
 * DailyChallengeBots and reused until the challenge is completed.
 */
using System.Collections.Generic;
using Alpaca;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;

public class FBManager : SingletonMonoBehaviour<FBManager>
{
    /// <summary>
    /// fbUsers holds friends from the Graph API, fakeFBUsers the generated bots, and
    /// elegibleFBusers the rivals chosen by CheckFBUsersAvailability.
    /// </summary>
    public List<FacebookUser> fbUsers, fakeFBUsers, elegibleFBusers;
    public List<string> botNames;
    public FacebookUser myFbUser;
    public FacebookUser myOfflineUser;
    private ShopItemCharacter shopItemFBCharacter;

    private int lowerScore;
    private int higherScore;

    protected override void Awake()
    {
        fbUsers = new List<FacebookUser>();
        fakeFBUsers = new List<FacebookUser>();
        elegibleFBusers = new List<FacebookUser>();
        // Builds a window of -5% to +10% around the average, using integer division: an average of
        // 200 gives 200 + (-1000 / 100) = 190 and 200 + 2000 / 100 = 220.
        lowerScore = StatisticsManager.Instance.AverageScore +
                     StatisticsManager.Instance.AverageScore * -5 /
                     100;
        higherScore = StatisticsManager.Instance.AverageScore + StatisticsManager.Instance.AverageScore *
            10 / 100;
        botNames = new List<string>();
        base.Awake();
        myOfflineUser = new FacebookUser(null, "ME", StatisticsManager.Instance.DailyScore, null, true, -1, -1);

        // Bots and their names are only built past level 2.
        if (StatisticsManager.Instance.Level > 2)
        {
            FakeListCreator();
            FakeConstructor();
        }

        if (!FB.IsInitialized)
            FB.Init(SetInit);
    }

    /// <summary>
    /// Returns the Facebook profile when logged in, otherwise the local "ME" user that
    /// Awake builds.
    /// </summary>
    public FacebookUser FBUser
    {
        get
        {
            if (FB.IsLoggedIn)
                return myFbUser;

            return myOfflineUser;
        }
    }

    /// <summary>
    /// Both branches activate the app, log the session end and zero the session counters. Only a
    /// logged-in session also queries the app's scores, and that callback continues into
    /// AskUserFriends.
    /// </summary>
    private void SetInit()
    {
        if (FB.IsLoggedIn)
        {
            FB.ActivateApp();
            string query = "/" + FB.AppId + "/scores";
            FB.API(query, HttpMethod.GET, AskUserFriends);
            AnalyticsManager.Instance.LogSessionEndedEvent();
            ResetFBAnalytics();
        }
        else
        {
            FB.ActivateApp();
            AnalyticsManager.Instance.LogSessionEndedEvent();
            ResetFBAnalytics();
        }
    }

    private void ResetFBAnalytics()
    {
        StatisticsManager.Instance.CompletedMissionCount = 0;
        StatisticsManager.Instance.SessionHighScore = 0;
        StatisticsManager.Instance.SessionCharactersCount = 0;
        StatisticsManager.Instance.SessionGamesCount = 0;
        StatisticsManager.Instance.TotalMinutesPlayed = 0;
        StatisticsManager.Instance.VideosWatchedPerSession = 0;
    }

    public void SetScore()
    {
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.API("/me/scores?score=" + StatisticsManager.Instance.HighScore.ToString(), HttpMethod.POST);
        }
    }

    public void FBLogIn()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GenericPanelPopup popup = UIManager.Instance.OpenModal<GenericPanelPopup>();
            popup.SetGenericPopup("ui.popup.nointernet.header", "ui.popup.nointernet.body", "ui.popup.noads.button");
            return;
        }

        // Login completes asynchronously in FBLogInWrite, which asks for publish permission only
        // once the player is logged in.
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, FBLogInWrite);
        if (GameManager.Instance.CurrentGameState == GameState.Characters && FB.IsLoggedIn && !StatisticsManager.Instance.IsLoggedToFacebook)
        {
            GiveLoginFBReward();
            StatisticsManager.Instance.IsLoggedToFacebook = true;
        }
    }

    public void FBLogInWrite(IResult result)
    {
        List<string> publishPermission = new List<string>();
        publishPermission.Add("publish_actions");
        if (FB.IsLoggedIn)
        {
            FB.LogInWithPublishPermissions(publishPermission, AskUserFriends);
        }
    }

    private void AuthCallback(IResult result)
    {
        if (result.Error != null)
            Debug.Log(result.Error);
        else if (FB.IsLoggedIn)
        {
            Debug.Log("FB is Logged");
            FB.API("/me/scores?score=" + StatisticsManager.Instance.HighScore.ToString(), HttpMethod.POST, AskUserFriends);
        }
    }

    /// <summary>
    /// Any response without an error continues here. The reward is paid only while
    /// IsLoggedToFacebook is still false, and the flag is set right after, so it is paid once per
    /// saved profile. Then the profile and up to ten friends are requested.
    /// </summary>
    private void AskUserFriends(IResult result)
    {
        if (result.Error != null)
            Debug.Log(result.Error);
        else
        {
            if (!StatisticsManager.Instance.IsLoggedToFacebook)
            {
                GiveLoginFBReward();
            }

            Debug.Log(StatisticsManager.Instance.IsLoggedToFacebook);
            StatisticsManager.Instance.IsLoggedToFacebook = true;

            FB.API("/me?fields=id,first_name,score,picture,friends.limit(10).fields(first_name,picture,score)",
                HttpMethod.GET,
                ConstructUserFriends);
        }
    }

    /// <summary>
    /// Reads the nested Graph response dictionaries (picture, then data, then url) to build
    /// myFbUser with the daily score, then builds each friend with score 0; FacebookScorePicker
    /// supplies the friend scores afterwards. A missing key or a different shape throws at the
    /// casts.
    /// </summary>
    private void ConstructUserFriends(IResult result)
    {
        if (result.Error != null)
            return;

        IDictionary<string, object> dict = result.ResultDictionary;
        IDictionary<string, object> picture = (IDictionary<string, object>)dict["picture"];
        IDictionary<string, object> data = (IDictionary<string, object>)picture["data"];
        myFbUser = new FacebookUser((string)dict["id"], (string)dict["first_name"], StatisticsManager.Instance.DailyScore, (string)data["url"], true, -1, -1);

        IDictionary<string, object> friends = (IDictionary<string, object>)dict["friends"];
        List<object> datas = (List<object>)friends["data"];

        SetScore();

        if (!ObjectExtension.IsNull(datas))
        {
            foreach (var v in datas)
            {
                var dictionary = (Dictionary<string, object>)v;
                var picture2 = (Dictionary<string, object>)dictionary["picture"];
                var data2 = (Dictionary<string, object>)picture2["data"];
                fbUsers.Add(new FacebookUser((string)dictionary["id"], (string)dictionary["first_name"], 0, (string)data2["url"], true, -1, -1));
            }

            ScoreManager.Instance.CleanTempFBList();
            FBLeaderboardManager.Instance.Initialize();
            // The Facebook user takes over the offline user's fbldb reference.
            myFbUser.fbldb = myOfflineUser.fbldb;
            FacebookScorePicker.Instance.GetScores();
        }
    }

    /// <summary>
    /// Adds the candies, headstarts and revives set in online settings, gives the Cop character 100
    /// tokens and shows its popup, and marks the gift as cloud-saved. It then refreshes the result
    /// and character panels.
    /// </summary>
    public void GiveLoginFBReward()
    {

        StatisticsManager.Instance.Coins += OnlineSettingsManager.Settings.fbRewardCandies;
        StatisticsManager.Instance.Headstarts += OnlineSettingsManager.Settings.fbRewardHeadStart;
        StatisticsManager.Instance.ReviveTokens += OnlineSettingsManager.Settings.fbRewardRevives;

        shopItemFBCharacter = ShopManager.Instance.AvailableCharacters.Find(t => t.CharacterType == CharacterType.Cop);
        UIManager.Instance.OpenModal<NewCharacterPopUp>().NewCharacterInfo(CharacterType.Cop);
        shopItemFBCharacter.AddTokens(100);
        StatisticsManager.Instance.IsFacebookGiftCloudSaved = 1;
        UpdateHeadstartsValue(StatisticsManager.Instance.Headstarts);
        CharacterPanel pnl = UIManager.Instance.GetMenu<CharacterPanel>();
        pnl.UpdateSkin(pnl.CopChar);
        pnl.FacebookObject.SetActive(false);
        pnl.UnloCkedView.SetActive(true);
    }

    private void UpdateHeadstartsValue(int headstarts)
    {
        ResultPanel resPanel = UIManager.Instance.GetMenu<ResultPanel>();
        resPanel.UpdateHeadstartLabel(headstarts);
    }

    public void FakeListCreator()
    {
        string name;
        for (int i = 1; i < 301; i++)
        {
            // Loads 300 localised bot names from the keys "ui.fb.bot.1" to "ui.fb.bot.300".
            name = LocalisationManager.Instance.GetTextByKey("ui.fb.bot." + i.ToString());
            botNames.Add(name);
        }
    }

    public void FakeConstructor()
    {
        // New bots are made when none are saved or the saved challenge is completed; otherwise the
        // saved ones are reloaded.
        if (string.IsNullOrEmpty(StatisticsManager.Instance.DailyChallengeBots) ||
            StatisticsManager.Instance.IsDailyChallengeCompleted)
        {
            int n = 0;
            for (int i = 0; i < 3; i++)
            {
                string name = botNames[Random.Range(0, botNames.Count)];
                // Range with int arguments excludes the upper bound, so character is 1 to 7 and
                // water is 1 to 8.
                int character = Random.Range(1, 8);
                int water = Random.Range(1, 9);
                int randomScore;
                if (StatisticsManager.Instance.AverageScore < 30)
                {
                    // n steps 0, 10, 20, which sets the three bots at -5%, +5% and +15% of the
                    // base. A minimumScoreToDaily of 100 gives 95, 105 and 115. Averages under 30
                    // use that setting as the base instead of the average.
                    randomScore = OnlineSettingsManager.Settings.minimumScoreToDaily +
                                  OnlineSettingsManager.Settings.minimumScoreToDaily * (-5 + n) / 100;
                    n += 10;
                    fakeFBUsers.Add(new FacebookUser(null, name, randomScore, null, false, character, water));
                }
                else
                {
                    randomScore = StatisticsManager.Instance.AverageScore +
                                  StatisticsManager.Instance.AverageScore * (-5 + n) / 100;
                    n += 10;
                    fakeFBUsers.Add(new FacebookUser(null, name, randomScore, null, false, character, water));
                }
            }

            StatisticsManager.Instance.DailyChallengeBots = DataToString(fakeFBUsers);
        }
        else
        {
            fakeFBUsers = StringToData();
        }
    }

    public string DataToString(List<FacebookUser> l)
    {
        return JsonConvert.SerializeObject(l);
    }

    public List<FacebookUser> StringToData()
    {
        return JsonConvert.DeserializeObject<List<FacebookUser>>(StatisticsManager.Instance.DailyChallengeBots);
    }

    /// <summary>
    /// Runs only when logged in. Friends strictly inside lowerScore and higherScore qualify, so
    /// with 190 and 220 a score of 190 does not. If fewer than three qualify, bots are added in
    /// saved order until there are three or the bots run out.
    /// </summary>
    public void CheckFBUsersAvailability()
    {
        if (FB.IsLoggedIn)
        {
            for (int i = 0; i < fbUsers.Count; i++)
            {
                if (fbUsers[i].score > lowerScore && fbUsers[i].score < higherScore)
                {
                    elegibleFBusers.Add(fbUsers[i]);
                }
            }

            if (elegibleFBusers.Count < 3)
            {
                int n = 0;
                while (elegibleFBusers.Count < 3 && n < fakeFBUsers.Count)
                {
                    elegibleFBusers.Add(fakeFBUsers[n]);
                    n++;
                }
            }
        }
    }
}

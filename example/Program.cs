/*
 * The start: plays Unity's part for the game's scripts. It gives the device a returning player's profile and a Facebook
 * account, builds the scene, plays a few frames and presses what the scene's buttons press, printing what each changed.
 */
using System;
using System.Linq;
using System.Threading;
using AudioHelper;
using Facebook.Unity;
using GooglePlayGames;
using TMPro;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        PlayerPrefs.SetInt("Level", 5);
        PlayerPrefs.SetInt("AverageScore", 200);
        PlayerPrefs.SetInt("HighScore", 1500);
        PlayerPrefs.SetInt("DailyScore", 180);
        FB.Account = Account("10001", "Alex", 0);
        FB.Account.friends.Add(Account("10002", "Sam", 205));
        FB.Account.friends.Add(Account("10003", "Kim", 150));
        FB.Account.friends.Add(Account("10004", "Lee", 215));

        Scene scene = new Scene();
        scene.Frame();
        Skins(scene);
        Missions();
        Roulette(scene);
        PlayGames();
        Facebook(scene);
    }

    private static void Skins(Scene scene)
    {
        SkinSwitcher switcher = LevelManager.Instance.SkinSwitcher;
        switcher.SetSkinWithType(CharacterType.Hellycopter);
        SkinComponent skin = switcher.Skin.GetComponent<SkinComponent>();
        Transform model = skin.ShieldEffect.transform.parent;
        Print("skins", switcher.Skin.name + " under " + switcher.Skin.transform.parent.name + ", LastCharacterID " + StatisticsManager.Instance.LastCharacterID
            + ", shield at " + skin.ShieldEffect.transform.localPosition + " scale " + skin.ShieldEffect.transform.localScale.x);
        skin.FlyingUp();
        Print("skins", "FlyingUp: helly_flyup playing " + SoundManager.Instance.IsPlaying("helly_flyup") + ", model scale " + model.localScale + " tilt " + model.localEulerAngles.z);
        skin.FlyingDown();
        Print("skins", "FlyingDown: helly_flyup playing " + SoundManager.Instance.IsPlaying("helly_flyup") + ", model scale " + model.localScale + " tilt " + model.localEulerAngles.z);
        Animator spin = skin.GetComponentInChildren<Animator>();
        skin.SetInShopSpinAnimation();
        float shopSpeed = spin.speed;
        Thread.Sleep(150);
        scene.Frame();
        Print("skins", "shop spin speed " + shopSpeed + ", after 0.1 s " + spin.speed);
        skin.SwitchSkinMaterials(true);
        skin.ScaleGUIEffects(true);
        int shownEffects = skin.GetComponentsInChildren<ParticleSystem>().Count(p => p.name == "GuiFX(Clone)");
        skin.ActiveTrails();
        Print("skins", "menu: GUI effect clones shown " + shownEffects + ", trail layer " + skin.GetComponentInChildren<Trail>().gameObject.layer);
        scene.Wheel.transform.localEulerAngles = new Vector3(0, 0, 45);
        scene.Frame();
        Print("skins", "wheel shadow rotation " + UnityEngine.Object.FindObjectsOfType<CloneRotation>()[0].transform.eulerAngles);
    }

    private static void Missions()
    {
        MissionManager.Instance.CreateMission();
        foreach (Mission mission in MissionManager.Instance.GetComponentsInChildren<Mission>())
        {
            Print("missions", mission.MissionObject.MissionType + " tier " + mission.MissionObject.MissionTier + ": " + mission.GetComponentInChildren<TextMeshProUGUI>().text);
        }
    }

    private static void Roulette(Scene scene)
    {
        RouletteRewardInfo win = RouletteManager.Instance.GetRandomCharacter();
        foreach (GUIRouletteSlot slot in scene.Slots)
        {
            slot.InitSlot(win);
        }
        foreach (float x in new[] { 3f, 1.5f, 0f })
        {
            scene.Wheel.transform.localPosition = new Vector3(x, 0, 0);
            foreach (GUIRouletteSlot slot in scene.Slots)
            {
                slot.AnimateSlot();
            }
            Print("roulette", "wheel at " + x + ": slot scales " + string.Join(", ", scene.Slots.Select(s => s.transform.localScale.x.ToString("0.##"))));
        }
        foreach (GUIRouletteSlot slot in scene.Slots)
        {
            slot.ShowSlot();
        }
        GUIRouletteSlot winner = scene.Slots[1];
        Print("roulette", "won " + win.character.CharacterType + ": " + Icon(winner));
        winner.ChangeWinSkinSlot();
        Print("roulette", "swapped for a candy: " + Icon(winner));
    }

    private static void PlayGames()
    {
        GameCenterManager gameCenter = GameCenterManager.Instance;
        Print("play games", "signed in " + Social.localUser.authenticated + ", cloud save " + CloudManager.IsInitialized);
        gameCenter.ReportLeaderboardScore(1500);
        gameCenter.ReportAchievementHighScore(1500);
        gameCenter.ReportCharactersCount(Scene.SkinTypes.Length);
        gameCenter.OpenLeaderboard();
        PlayGamesPlatform platform = PlayGamesPlatform.Instance;
        Print("play games", "scores " + string.Join(", ", platform.Scores.Select(p => p.Key + "=" + p.Value))
            + "; achievements " + string.Join(", ", platform.Achievements.Keys) + "; leaderboard shown " + platform.LeaderboardShownCount
            + "; unlocked " + StatisticsManager.Instance.AchievementsUnlockedSet);
    }

    private static void Facebook(Scene scene)
    {
        FBManager manager = FBManager.Instance;
        Print("facebook", "bots " + string.Join(", ", manager.fakeFBUsers.Select(u => u.name + " " + u.score)));
        GameManager.Instance.CurrentGameState = GameState.Characters;
        manager.FBLogIn();
        for (int i = 0; i < 5; i++)
        {
            scene.Frame();
        }
        Print("facebook", "logged in as " + manager.myFbUser.name + " (" + manager.myFbUser.id + "), daily score " + manager.myFbUser.score
            + "; friends " + string.Join(", ", manager.fbUsers.Select(u => u.name + " " + u.score)));
        Print("facebook", "reward: coins " + StatisticsManager.Instance.Coins + ", headstarts " + StatisticsManager.Instance.Headstarts
            + ", revives " + StatisticsManager.Instance.ReviveTokens + ", Cop tokens " + ShopManager.Instance.AvailableCharacters.Last().Tokens
            + "; posted score " + FB.Account.score + "; leaderboard rows " + FBLeaderboardManager.Instance.transform.childCount);
        Print("facebook", "rivals " + string.Join(", ", manager.elegibleFBusers.Select(u => u.name + " " + u.score)));
    }

    private static FacebookAccount Account(string id, string firstName, int score)
    {
        FacebookAccount account = new FacebookAccount();
        account.id = id;
        account.firstName = firstName;
        account.pictureUrl = "https://example.com/" + id + ".png";
        account.score = score;
        return account;
    }

    private static string Icon(GUIRouletteSlot slot)
    {
        Transform icon = slot.transform.GetChild(0);
        return string.Join(", ", Enumerable.Range(0, icon.childCount).Select(i => icon.GetChild(i).name));
    }

    private static void Print(string area, string text)
    {
        Console.WriteLine("[" + area + "] " + text);
    }
}

/*
 * The player's profile: each value is kept in PlayerPrefs under its own name. Awake keeps the
 * previous login time and saves the current one.
 */
using System;
using System.Globalization;
using UnityEngine;

public class StatisticsManager : SingletonMonoBehaviour<StatisticsManager>
{
    /// <summary>
    /// Stored in round-trip ("o") format with the invariant culture, so Awake can parse it back the
    /// same way on any device locale.
    /// </summary>
    private const string LAST_LOGIN_TIME = "LastLoginTime";

    /// <summary>
    /// Set once, in Awake. It is false when no time was saved or the saved string fails to parse,
    /// and previousLogin then keeps its default value.
    /// </summary>
    private bool hasPreviousLogin;
    private DateTime previousLogin;

    protected override void Awake()
    {
        base.Awake();
        // && short-circuits, so the string is parsed only when the key exists. RoundtripKind keeps
        // the local kind that the "o" string records.
        hasPreviousLogin = PlayerPrefs.HasKey(LAST_LOGIN_TIME) &&
                           DateTime.TryParse(PlayerPrefs.GetString(LAST_LOGIN_TIME), CultureInfo.InvariantCulture,
                               DateTimeStyles.RoundtripKind, out previousLogin);
        // Written only after the old value has been read, so the time of this run is what the next
        // run compares against.
        PlayerPrefs.SetString(LAST_LOGIN_TIME, DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// True on a first run or when the previous run began before today's local midnight. A previous
    /// login at 23:50 yesterday with now at 00:10 gives true; a previous login at 08:00 today gives
    /// false.
    /// </summary>
    public bool LastLoginWasAfterMidnight()
    {
        return !hasPreviousLogin || previousLogin < DateTime.Today;
    }

    /// <summary>
    /// Bools are stored as ints. 0 reads false and any other number reads true, so a key that was
    /// never set reads false.
    /// </summary>
    private bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) != 0;
    }

    private void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// Each int property reads 0 when its key was never set. The setters write straight to
    /// PlayerPrefs with no range check.
    /// </summary>
    public int AverageScore
    {
        get { return PlayerPrefs.GetInt("AverageScore", 0); }
        set { PlayerPrefs.SetInt("AverageScore", value); }
    }

    public int Level
    {
        get { return PlayerPrefs.GetInt("Level", 0); }
        set { PlayerPrefs.SetInt("Level", value); }
    }

    public int HighScore
    {
        get { return PlayerPrefs.GetInt("HighScore", 0); }
        set { PlayerPrefs.SetInt("HighScore", value); }
    }

    public int DailyScore
    {
        get { return PlayerPrefs.GetInt("DailyScore", 0); }
        set { PlayerPrefs.SetInt("DailyScore", value); }
    }

    public int Coins
    {
        get { return PlayerPrefs.GetInt("Coins", 0); }
        set { PlayerPrefs.SetInt("Coins", value); }
    }

    public int Headstarts
    {
        get { return PlayerPrefs.GetInt("Headstarts", 0); }
        set { PlayerPrefs.SetInt("Headstarts", value); }
    }

    public int ReviveTokens
    {
        get { return PlayerPrefs.GetInt("ReviveTokens", 0); }
        set { PlayerPrefs.SetInt("ReviveTokens", value); }
    }

    public int LastCharacterID
    {
        get { return PlayerPrefs.GetInt("LastCharacterID", 0); }
        set { PlayerPrefs.SetInt("LastCharacterID", value); }
    }

    public int CompletedMissionCount
    {
        get { return PlayerPrefs.GetInt("CompletedMissionCount", 0); }
        set { PlayerPrefs.SetInt("CompletedMissionCount", value); }
    }

    /// <summary>
    /// The session-named values persist in PlayerPrefs like the rest, and nothing in this class
    /// resets them between launches.
    /// </summary>
    public int SessionHighScore
    {
        get { return PlayerPrefs.GetInt("SessionHighScore", 0); }
        set { PlayerPrefs.SetInt("SessionHighScore", value); }
    }

    public int SessionCharactersCount
    {
        get { return PlayerPrefs.GetInt("SessionCharactersCount", 0); }
        set { PlayerPrefs.SetInt("SessionCharactersCount", value); }
    }

    public int SessionGamesCount
    {
        get { return PlayerPrefs.GetInt("SessionGamesCount", 0); }
        set { PlayerPrefs.SetInt("SessionGamesCount", value); }
    }

    public int TotalMinutesPlayed
    {
        get { return PlayerPrefs.GetInt("TotalMinutesPlayed", 0); }
        set { PlayerPrefs.SetInt("TotalMinutesPlayed", value); }
    }

    public int VideosWatchedPerSession
    {
        get { return PlayerPrefs.GetInt("VideosWatchedPerSession", 0); }
        set { PlayerPrefs.SetInt("VideosWatchedPerSession", value); }
    }

    /// <summary>
    /// Kept as a raw int rather than through GetBool, so callers get back whatever number was
    /// stored.
    /// </summary>
    public int IsFacebookGiftCloudSaved
    {
        get { return PlayerPrefs.GetInt("IsFacebookGiftCloudSaved", 0); }
        set { PlayerPrefs.SetInt("IsFacebookGiftCloudSaved", value); }
    }

    public bool IsTryingCharacter
    {
        get { return GetBool("IsTryingCharacter"); }
        set { SetBool("IsTryingCharacter", value); }
    }

    public bool IsLoggedToFacebook
    {
        get { return GetBool("IsLoggedToFacebook"); }
        set { SetBool("IsLoggedToFacebook", value); }
    }

    public bool IsDailyChallengeCompleted
    {
        get { return GetBool("IsDailyChallengeCompleted"); }
        set { SetBool("IsDailyChallengeCompleted", value); }
    }

    /// <summary>
    /// Reads an empty string when never set, as InGameMissions and AchievementsUnlockedSet also do.
    /// </summary>
    public string DailyChallengeBots
    {
        get { return PlayerPrefs.GetString("DailyChallengeBots", ""); }
        set { PlayerPrefs.SetString("DailyChallengeBots", value); }
    }

    public string InGameMissions
    {
        get { return PlayerPrefs.GetString("InGameMissions", ""); }
        set { PlayerPrefs.SetString("InGameMissions", value); }
    }

    public string GenerateSavedMissions
    {
        get
        {
            // Unlike the other string properties, returns null when the key was never set. This
            // lets callers tell missing saved missions apart from a saved empty string.
            if (!PlayerPrefs.HasKey("GenerateSavedMissions"))
            {
                return null;
            }
            return PlayerPrefs.GetString("GenerateSavedMissions");
        }
        set { PlayerPrefs.SetString("GenerateSavedMissions", value); }
    }

    public string AchievementsUnlockedSet
    {
        get { return PlayerPrefs.GetString("AchievementsUnlockedSet", ""); }
        set { PlayerPrefs.SetString("AchievementsUnlockedSet", value); }
    }
}

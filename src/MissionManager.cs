/*
 * Manages the daily mission list. CreateMission builds a pool of MissionObject entries from label
 * keys. It then either restores the day's saved selection from StatisticsManager or draws a fresh
 * random one, fills each mission's localisation and icon keys by type, and hands the missions to
 * the child Mission components in order. Selections are kept as JSON strings in StatisticsManager,
 * written through DataToString and read through StringToData. They are reused only while
 * LastLoginWasAfterMidnight reports false. generatedMissions is the shared state that every public
 * call reads or extends, so Awake must run before Init, CreateMission or
 * GenerateSixCharacterMissions.
 */
using System;
using System.Collections.Generic;
using Alpaca;
using UnityEngine;

public class MissionManager : SingletonMonoBehaviour<MissionManager>
{
    public List<string> availableMissionsKeys;
    public int generateMissionsCount;
    public int missionCompleterCandyReward;
    public int missionCompleterTokenReward;
    /// <summary>
    /// When true, CreateMission replaces availableMissionsKeys with the fixed five-key list from
    /// SetAvailableMissionKeys, discarding any keys set in the inspector.
    /// </summary>
    public bool setRandomMissionKeys = true;

    [SerializeField] private List<MissionObject> availableMissions;
    [SerializeField] private MissionObject missionObject;

    private int difficultyIndex;

    /// <summary>
    /// Holds the current day's selection. Awake gives it an empty list, so
    /// GenerateSixCharacterMissions and GenerateMissions can add to it before anything is restored.
    /// </summary>
    private List<MissionObject> generatedMissions;

    protected override void Awake()
    {
        base.Awake();
        generatedMissions = new List<MissionObject>();
    }

    /// <summary>
    /// Restores the mission list from the InGameMissions save only when that save is non-empty and
    /// the player has not crossed midnight since the last login; otherwise the list stays as it is.
    /// </summary>
    public void Init()
    {
        if (!string.IsNullOrEmpty(StatisticsManager.Instance.InGameMissions) &&
            !StatisticsManager.Instance.LastLoginWasAfterMidnight())
            generatedMissions = StringToData(StatisticsManager.Instance.InGameMissions);
    }

    public List<MissionObject> GetGneratedMissions()
    {
        return generatedMissions;
    }

    /// <summary>
    /// Appends three CharactersUnlock missions with tiers "1" to "3". Tier i+1 gets i+1 candies and
    /// needs a value of 2, and its KeyLabel is the enum name with the tier appended, so tier 2 ends
    /// in "2". The returned list is the whole generatedMissions, including anything already in it.
    /// </summary>
    public List<MissionObject> GenerateSixCharacterMissions()
    {
        List<MissionObject> l = new List<MissionObject>();
        for (int i = 0; i < 3; i++)
        {
            MissionObject m = Instantiate(missionObject);
            m.MissionType = MissionType.CharactersUnlock;
            m.MissionTier = (i + 1).ToString();
            m.KeyLabel = MissionLabelKeyType.CharactersUnlockLabelKey.ToString() + m.MissionTier;
            m.CandyRewardCount = i + 1;
            m.MissionMaxValue = 2;
            l.Add(m);
            // The save is rewritten on every pass with the local list so far, so after the loop it
            // holds exactly these three missions.
            StatisticsManager.Instance.GenerateSavedMissions = DataToString(l);
            Debug.Log("MissionManager.cs|89|Mission saved: " + StatisticsManager.Instance.GenerateSavedMissions);
            generatedMissions.Add(m);
        }

        return generatedMissions;
    }

    public void CreateMission()
    {
        if (setRandomMissionKeys)
            SetAvailableMissionKeys();
        // The pool is rebuilt from scratch on each call, so repeated calls do not accumulate
        // entries.
        availableMissions.Clear();
        for (int i = 0; i < availableMissionsKeys.Count; i++)
        {
            for (int j = 1; j <= 5; j++)
            {
                MissionObject m = Instantiate(missionObject);
                m.KeyLabel = availableMissionsKeys[i];
                m.MissionType = (MissionType)Enum.Parse(typeof(MissionType), m.KeyLabel.Replace("LabelKey", ""));
                m.MissionTier = j.ToString();
                // The target grows with the tier: j = 3 gives (3 + 1) * 100 = 400.
                m.MissionMaxValue = (j + 1) * 100;
                availableMissions.Add(m);
            }
        }

        // Only a null check is made here, unlike Init, so any non-null saved string is parsed when
        // the login falls on the same day.
        if (StatisticsManager.Instance.GenerateSavedMissions != null &&
            !StatisticsManager.Instance.LastLoginWasAfterMidnight())
        {
            Debug.Log("MissionManager.cs|123|Restoring Saved Missions");
            generatedMissions = StringToData(StatisticsManager.Instance.GenerateSavedMissions);
        }
        else
        {
            Debug.Log("MissionManager.cs|130|Generating New Missions");
            GenerateMissions();
        }

        // Keys are assigned after restoring as well, so restored missions take their text and icon
        // from MissionType rather than from what was saved.
        GenerateLocalisationAndIconKeys();
        InitMissions();
    }

    /// <summary>
    /// Pairs the i-th child Mission component with generatedMissions[i]; there must be at least as
    /// many generated missions as child Mission components.
    /// </summary>
    private void InitMissions()
    {
        Mission[] missions = GetComponentsInChildren<Mission>();
        if (missions.Length > 0)
            for (int i = 0; i < missions.Length; i++)
                missions[i].Init(generatedMissions[i]);
    }

    /// <summary>
    /// Types not listed in the switch keep whatever LocalisationKey and icon they already had.
    /// </summary>
    private void GenerateLocalisationAndIconKeys()
    {
        foreach (MissionObject newMission in generatedMissions)
            switch (newMission.MissionType)
            {
                case MissionType.CharactersUnlock:
                    newMission.LocalisationKey = "charactersUnlocked";
                    newMission.MissionIconSpriteName = "icon_character";
                    break;
                case MissionType.GamesPlayed:
                    newMission.LocalisationKey = "gamesPlayed";
                    newMission.MissionIconSpriteName = "icon_games";
                    break;
                case MissionType.HighScore:
                    newMission.LocalisationKey = "highScore";
                    newMission.MissionIconSpriteName = "icon_highscore";
                    break;
                case MissionType.CoinCount:
                    newMission.LocalisationKey = "coinsCollected";
                    newMission.MissionIconSpriteName = "icon_coin";
                    break;
                case MissionType.TokenCount:
                    newMission.LocalisationKey = "fishCollected";
                    newMission.MissionIconSpriteName = "icon_fish";
                    break;
            }
    }

    private void SetAvailableMissionKeys()
    {
        availableMissionsKeys = new List<string>();
        availableMissionsKeys.Add(MissionLabelKeyType.GamesPlayedLabelKey.ToString());
        availableMissionsKeys.Add(MissionLabelKeyType.HighScoreLabelKey.ToString());
        availableMissionsKeys.Add(MissionLabelKeyType.CoinCount.ToString());
        availableMissionsKeys.Add(MissionLabelKeyType.TokenCount.ToString());
        availableMissionsKeys.Add(MissionLabelKeyType.CharactersUnlockLabelKey.ToString());
    }

    /// <summary>
    /// Draws generateMissionsCount entries at random from the pool. A draw already taken is retried
    /// by stepping i back, so each object appears once, and the loop only ends if the pool holds at
    /// least generateMissionsCount distinct objects. The result is saved to GenerateSavedMissions
    /// for restoring later the same day.
    /// </summary>
    private void GenerateMissions()
    {
        generatedMissions.Clear();
        List<MissionObject> rememberedMissions = new List<MissionObject>();
        for (int i = 0; i < generateMissionsCount; i++)
        {
            MissionObject newMission = availableMissions[UnityEngine.Random.Range(0, availableMissions.Count)];

            if (rememberedMissions.Contains(newMission))
            {
                i--;
                continue;
            }

            rememberedMissions.Add(newMission);
            generatedMissions.Add(newMission);
        }

        StatisticsManager.Instance.GenerateSavedMissions = DataToString(generatedMissions);
    }

    /// <summary>
    /// Sets CandyRewardCount to the tier number for tiers "1" to "5" (tier "4" gives 4) and returns
    /// it. Any other tier string leaves the existing count unchanged.
    /// </summary>
    public int Quality(MissionObject m)
    {
        switch (m.MissionTier)
        {
            case "1":
                m.CandyRewardCount = 1;
                break;
            case "2":
                m.CandyRewardCount = 2;
                break;
            case "3":
                m.CandyRewardCount = 3;
                break;
            case "4":
                m.CandyRewardCount = 4;
                break;
            case "5":
                m.CandyRewardCount = 5;
                break;
        }

        return m.CandyRewardCount;
    }

    /// <summary>
    /// Goes through the MissionJSONList wrapper because JsonUtility serialises objects, not a bare
    /// top-level list.
    /// </summary>
    public string DataToString(List<MissionObject> l)
    {
        return JsonUtility.ToJson(MissionsToJson(l));
    }

    public List<MissionObject> StringToData(string saved)
    {
        MissionJSONList list = JsonUtility.FromJson<MissionJSONList>(saved);
        return JsonToMissions(list);
    }

    /// <summary>
    /// Copies the eight persisted fields of each mission into plain MissionJSONObject records.
    /// JsonToMissions reads back exactly the same fields, so a field added to one must be added to
    /// the other.
    /// </summary>
    private MissionJSONList MissionsToJson(List<MissionObject> l)
    {
        MissionJSONList newList = new MissionJSONList();
        MissionJSONObject newMission;
        foreach (MissionObject m in l)
        {
            newMission = new MissionJSONObject();
            newMission.CandyRewardCount = m.CandyRewardCount;
            newMission.KeyLabel = m.KeyLabel;
            newMission.MissionIconSpriteName = m.MissionIconSpriteName;
            newMission.MissionMaxValue = m.MissionMaxValue;
            newMission.MissionTier = m.MissionTier;
            newMission.MissionType = m.MissionType;
            newMission.TokenRewardCount = m.TokenRewardCount;
            newMission.LocalisationKey = m.LocalisationKey;
            newList.missions.Add(newMission);
        }

        return newList;
    }

    private List<MissionObject> JsonToMissions(MissionJSONList l)
    {
        List<MissionObject> newList = new List<MissionObject>();
        MissionObject newMission;
        foreach (MissionJSONObject m in l.missions)
        {
            newMission = new MissionObject();
            newMission.CandyRewardCount = m.CandyRewardCount;
            newMission.KeyLabel = m.KeyLabel;
            newMission.MissionIconSpriteName = m.MissionIconSpriteName;
            newMission.MissionMaxValue = m.MissionMaxValue;
            newMission.MissionTier = m.MissionTier;
            newMission.MissionType = m.MissionType;
            newMission.TokenRewardCount = m.TokenRewardCount;
            newMission.LocalisationKey = m.LocalisationKey;
            newList.Add(newMission);
        }

        return newList;
    }
}

/*
 * Tests the daily missions, the character missions, Quality and the saved form of missions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the mission manager on a fresh scene through its public calls. It covers drawing daily
/// missions, saving them as a string in StatisticsManager and showing them in the manager's text
/// labels, and restoring that string after a reload whose last login is today. It also covers
/// appending character-unlock missions, Quality's candy count per tier and the JSON round trip.
/// Relaunch writes the chosen last-login time to PlayerPrefs before building a new Scene, so the
/// reloaded manager reads that date when it decides whether saved missions still count.
/// </summary>
public class MissionsTests : SceneTest
{
    /// <summary>
    /// Format strings indexed by the integer value of MissionType: an icon sprite name, a space,
    /// then the label with the target in {0}. Their order must follow the enum's order for the
    /// check at the loop below.
    /// </summary>
    private static readonly string[] Shown =
    {
        "icon_games Play {0} games",
        "icon_highscore Score {0} points in one game",
        "icon_coin Collect {0} coins",
        "icon_fish Collect {0} fish",
        "icon_character Unlock {0} characters"
    };

    [Fact]
    public void CreateMissionOnNewDayDrawsSavesAndShowsMissions()
    {
        MissionManager manager = MissionManager.Instance;
        manager.CreateMission();
        List<MissionObject> drawn = manager.GetGneratedMissions();
        TextMeshProUGUI[] labels = manager.GetComponentsInChildren<TextMeshProUGUI>();
        // Distinct must keep three entries, so no mission is drawn twice.
        Assert.Equal(3, drawn.Distinct().Count());
        // Parsing the saved string back must give the same key labels and tiers in the same order
        // as the draw.
        Assert.Equal(drawn.Select(m => m.KeyLabel + m.MissionTier),
            manager.StringToData(StatisticsManager.Instance.GenerateSavedMissions).Select(m => m.KeyLabel + m.MissionTier));
        for (int i = 0; i < 3; i++)
        {
            MissionObject m = drawn[i];
            // The shown target is (tier + 1) * 100: a coin mission of tier "2" must read
            // "icon_coin Collect 300 coins". Labels in child order must line up with the drawn
            // order.
            Assert.Equal(string.Format(Shown[(int)m.MissionType], (int.Parse(m.MissionTier) + 1) * 100),
                m.MissionIconSpriteName + " " + labels[i].text);
        }
    }

    [Fact]
    public void CreateMissionLaterTheSameDayRestoresSavedMissionsWithKeysByType()
    {
        MissionManager manager = MissionManager.Instance;
        manager.CreateMission();
        string shown = manager.DataToString(manager.GetGneratedMissions());
        // A last login of today makes the next CreateMission read the saved missions back instead
        // of drawing new ones; comparing whole strings covers every field DataToString writes.
        manager = Relaunch(DateTime.Today);
        manager.CreateMission();
        Assert.Equal(shown, manager.DataToString(manager.GetGneratedMissions()));
    }

    [Fact]
    public void InitRestoresInGameMissionsOnlyWhenSavedAndLastLoginToday()
    {
        // A saved in-game list holding one empty mission.
        StatisticsManager.Instance.InGameMissions = "{\"missions\":[{}]}";
        // One tick before midnight is still yesterday, so Init must ignore the saved list.
        MissionManager manager = Relaunch(DateTime.Today.AddTicks(-1));
        manager.Init();
        Assert.Empty(manager.GetGneratedMissions());
        manager = Relaunch(DateTime.Today);
        manager.Init();
        Assert.Single(manager.GetGneratedMissions());
        // An empty saved string must not wipe the one mission Init already restored.
        StatisticsManager.Instance.InGameMissions = "";
        manager.Init();
        Assert.Single(manager.GetGneratedMissions());
    }

    [Fact]
    public void GenerateSixCharacterMissionsAppendsThreeAndSavesThem()
    {
        MissionManager manager = MissionManager.Instance;
        manager.CreateMission();
        // The first three entries are the daily missions; GetRange takes the three appended after
        // them.
        List<MissionObject> added = manager.GenerateSixCharacterMissions().GetRange(3, 3);
        for (int i = 1; i <= 3; i++)
        {
            MissionObject m = added[i - 1];
            // For i = 2 the line must read "CharactersUnlock 2 2 2 CharactersUnlockLabelKey2":
            // tier and candies equal i, and the max value is always 2.
            Assert.Equal("CharactersUnlock " + i + " " + i + " 2 CharactersUnlockLabelKey" + i,
                m.MissionType + " " + m.MissionTier + " " + m.CandyRewardCount + " " + m.MissionMaxValue + " " + m.KeyLabel);
        }
        // Only the three appended missions end up in the saved string.
        Assert.Equal(manager.DataToString(added), StatisticsManager.Instance.GenerateSavedMissions);
    }

    [Fact]
    public void QualitySetsCandiesToTiersOneToFiveAndKeepsThemOtherwise()
    {
        MissionObject m = new MissionObject();
        for (int tier = 1; tier <= 5; tier++)
        {
            m.MissionTier = tier.ToString();
            Assert.Equal(tier, MissionManager.Instance.Quality(m));
        }
        // Tier 6 falls outside 1 to 5; the same object got 5 at tier 5, and 5 is what must come
        // back.
        m.MissionTier = "6";
        Assert.Equal(5, MissionManager.Instance.Quality(m));
    }

    [Fact]
    public void DataToStringThenStringToDataGivesBackTheEightFields()
    {
        // Each of the eight fields holds a distinct value in DataToString's own order, so the
        // strings match only if no field is lost, renamed or reordered.
        string json = "{\"missions\":[{\"MissionType\":3,\"MissionTier\":\"4\",\"KeyLabel\":\"k\",\"LocalisationKey\":\"l\","
            + "\"MissionIconSpriteName\":\"i\",\"MissionMaxValue\":5,\"CandyRewardCount\":6,\"TokenRewardCount\":7}]}";
        Assert.Equal(json, MissionManager.Instance.DataToString(MissionManager.Instance.StringToData(json)));
    }

    [Fact]
    public void CreateMissionPoolHoldsFiveTiersOfEachKey()
    {
        MissionManager manager = MissionManager.Instance;
        // 25 is five mission types times five tiers, the whole pool.
        manager.generateMissionsCount = 25;
        // A pool short of 25 distinct missions would make the draw retry forever.
        Assert.True(Task.Run(manager.CreateMission).Wait(10000));
        Assert.Equal(25, manager.GetGneratedMissions().Select(m => m.MissionType + m.MissionTier).Distinct().Count());
    }

    private static MissionManager Relaunch(DateTime lastLogin)
    {
        // The "o" round-trip format keeps the tick precision the same-day checks depend on.
        PlayerPrefs.SetString("LastLoginTime", lastLogin.ToString("o"));
        new Scene();
        return MissionManager.Instance;
    }
}

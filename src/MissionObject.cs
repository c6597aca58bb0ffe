/*
 * One daily mission: its type, tier, keys, target and rewards. Also holds the MissionType and
 * MissionLabelKeyType enums.
 */
using UnityEngine;

public class MissionObject : ScriptableObject
{
    public MissionType MissionType;
    public string MissionTier;
    public string KeyLabel;
    public string LocalisationKey;
    public string MissionIconSpriteName;
    public int MissionMaxValue;
    public int CandyRewardCount;
    public int TokenRewardCount;
}

public enum MissionType
{
    GamesPlayed,
    HighScore,
    CoinCount,
    TokenCount,
    CharactersUnlock
}

public enum MissionLabelKeyType
{
    GamesPlayedLabelKey,
    HighScoreLabelKey,
    CoinCount,
    TokenCount,
    CharactersUnlockLabelKey
}

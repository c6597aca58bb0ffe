/*
 * The saved form of a mission list: plain records of the eight fields MissionManager keeps.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MissionJSONList
{
    public List<MissionJSONObject> missions = new List<MissionJSONObject>();
}

[Serializable]
public class MissionJSONObject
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

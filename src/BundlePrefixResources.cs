/*
 * The ID prefixes built from the application's identifier.
 */
using UnityEngine;

public class BundlePrefixResources : BundlePrefixAbstract<BundlePrefixResources>
{
    protected override string LeaderboardPrefix
    {
        get { return Application.identifier + ".leaderboard."; }
    }

    protected override string AchievementPrefix
    {
        get { return Application.identifier + ".achievement."; }
    }
}

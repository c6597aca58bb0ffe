/*
 * Gives the leaderboard and achievement ID prefixes that the subclass T defines.
 */
public abstract class BundlePrefixAbstract<T> where T : BundlePrefixAbstract<T>, new()
{
    private static readonly T instance = new T();

    protected abstract string LeaderboardPrefix { get; }

    protected abstract string AchievementPrefix { get; }

    public static string LeaderboardIDPrefix()
    {
        return instance.LeaderboardPrefix;
    }

    public static string AchievementIDPrefix()
    {
        return instance.AchievementPrefix;
    }
}

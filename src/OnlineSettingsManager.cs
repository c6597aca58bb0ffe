/*
 * The game's tunable settings. There is no settings server: the values ship with the code.
 */
public static class OnlineSettingsManager
{
    public static class Settings
    {
        public static int fbRewardCandies = 50;
        public static int fbRewardHeadStart = 1;
        public static int fbRewardRevives = 1;
        public static int minimumScoreToDaily = 100;
    }
}

/*
 * The cloud save: marked initialised once the player is signed in.
 */
public static class CloudManager
{
    private static bool isInitialized;

    public static bool IsInitialized
    {
        get { return isInitialized; }
    }

    public static void Initialize()
    {
        isInitialized = true;
    }
}

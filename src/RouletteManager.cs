/*
 * Gives the roulette its reward prefabs by name and draws random character rewards from the
 * shop. Also holds RouletteRewardType and RouletteRewardInfo.
 */
using UnityEngine;

public class RouletteManager : SingletonMonoBehaviour<RouletteManager>
{
    public const string ROULETTE_MANAGER_HEADSTART_NAME = "Headstart";
    public const string ROULETTE_MANAGER_REVIVE_NAME = "Revive";

    /// <summary>
    /// Searched by each prefab's object name in array order, so GetPrefabByName returns the
    /// earliest of any prefabs sharing a name, and null when none matches.
    /// </summary>
    [SerializeField] private GameObject[] prefabs;

    public GameObject GetPrefabByName(string name)
    {
        foreach (GameObject prefab in prefabs)
        {
            if (prefab.name == name)
            {
                return prefab;
            }
        }
        return null;
    }

    /// <summary>
    /// True while the shop lists at least one character. GetRandomCharacter depends on this, since
    /// Random.Range(0, 0) gives 0 and indexing an empty list throws.
    /// </summary>
    public bool IsAvalaibleCharacters
    {
        get { return ShopManager.Instance.AvailableCharacters.Count > 0; }
    }

    public RouletteRewardInfo GetRandomCharacter()
    {
        RouletteRewardInfo info = new RouletteRewardInfo();
        info.type = RouletteRewardType.CharacterToken;
        // The int overload of Random.Range excludes its maximum, so with 3 characters the index is
        // 0, 1 or 2, each equally likely.
        info.character = ShopManager.Instance.AvailableCharacters[Random.Range(0, ShopManager.Instance.AvailableCharacters.Count)];
        return info;
    }
}

public enum RouletteRewardType
{
    Headstart,
    ReviveToken,
    CharacterToken
}

public class RouletteRewardInfo
{
    public RouletteRewardType type;
    public ShopItemCharacter character;
}

/*
 * Holds the character skin entries and instantiates the one that matches a CharacterType under the
 * level's character, replacing any previous instance and recording its type. The lookup methods
 * return the first matching prefab or death effect, or null if none matches.
 */
using UnityEngine;

public class SkinSwitcher : MonoBehaviour
{
    [SerializeField] private CharacterSkinData[] characterSkinData;

    private GameObject skin;

    public CharacterType CharacterType { get; private set; }
    public GameObject Skin { get; private set; }
    public CharacterSkinData[] SkinData { get { return characterSkinData; } }

    /// <summary>
    /// The old skin is destroyed even when no entry matches, and then nothing new is created. The
    /// loop doesn't break at a match, so duplicate entries each instantiate and only the last stays
    /// in Skin. Unless a character is being tried, the type's numeric value is saved as
    /// LastCharacterID.
    /// </summary>
    public void SetSkinWithType(CharacterType type)
    {
        if (Skin != null)
        {
            Destroy(Skin);
        }

        for (int i = 0; i < characterSkinData.Length; i++)
        {
            if (characterSkinData[i].characterType == type)
            {
                Skin = Instantiate(characterSkinData[i].characterSkinPrefab);
                Skin.transform.parent = LevelManager.Instance.Character.transform;
                CharacterType = characterSkinData[i].characterType;

                if (!StatisticsManager.Instance.IsTryingCharacter)
                {
                    StatisticsManager.Instance.LastCharacterID = (int)CharacterType;
                }
            }
        }
    }

    public GameObject GetSkinWithType(CharacterType type)
    {
        GameObject skin = null;

        for (int i = 0; i < characterSkinData.Length; i++)
        {
            if (characterSkinData[i].characterType == type)
            {
                skin = characterSkinData[i].characterSkinPrefab;
                break;
            }
        }
        return skin;
    }

    public GameObject GetDeathFXWithType(CharacterType type)
    {
        GameObject fx = null;

        for (int i = 0; i < characterSkinData.Length; i++)
        {
            if (characterSkinData[i].characterType == type)
            {
                fx = characterSkinData[i].characterDeathFX;
                break;
            }
        }
        return fx;
    }
}

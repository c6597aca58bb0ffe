/*
 * The characters menu: the Cop shop entry, the Facebook and unlocked views, and a preview of a
 * character's skin.
 */
using UnityEngine;

public class CharacterPanel : MonoBehaviour
{
    public ShopItemCharacter CopChar;
    public GameObject FacebookObject;
    public GameObject UnloCkedView;

    [SerializeField] private Transform preview;

    private GameObject skin;

    public GameObject Skin
    {
        get { return skin; }
    }

    public void UpdateSkin(ShopItemCharacter item)
    {
        if (skin != null)
        {
            Destroy(skin);
        }
        skin = Instantiate(LevelManager.Instance.SkinSwitcher.GetSkinWithType(item.CharacterType), preview);
    }
}

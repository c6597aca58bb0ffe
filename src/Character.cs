/*
 * The player's character: the animator parameter names its skins use. Also holds the
 * CharacterType enum and the CharacterSkinData entry SkinSwitcher lists.
 */
using System;
using UnityEngine;

public class Character : MonoBehaviour
{
    public const string IS_FLY_ENABLE = "isFlyEnable";
    public const string IS_FLY_UP = "isFlyUp";
    public const string IS_FLY_DOWN = "isFlyDown";
    public const string IS_IN_SHOP = "isInShop";
}

public enum CharacterType
{
    Hellycopter,
    Catacopter,
    PizzaTurtle,
    Cheesy,
    FlyingRam,
    Otto,
    AlienInvader,
    MrFluffy,
    ClockworkBird,
    PumpkinJack,
    Spooky,
    RoboFlyer,
    OfficerDonut,
    BurgerPlane,
    MrsGoldy,
    Bee,
    Sushi,
    Hermit,
    PopCorn,
    Skull,
    Plant,
    Dragon,
    Chilli,
    Corn,
    Garlic,
    Cop
}

[Serializable]
public class CharacterSkinData
{
    public CharacterType characterType;
    public GameObject characterSkinPrefab;
    public GameObject characterDeathFX;
}

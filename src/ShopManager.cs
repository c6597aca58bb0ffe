/*
 * The shop's characters. Also holds ShopItemCharacter, whose tokens are kept in PlayerPrefs under
 * "Tokens" followed by the character's type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopManager : SingletonMonoBehaviour<ShopManager>
{
    [SerializeField] private List<ShopItemCharacter> availableCharacters;

    public List<ShopItemCharacter> AvailableCharacters
    {
        get { return availableCharacters; }
    }
}

[Serializable]
public class ShopItemCharacter
{
    public CharacterType CharacterType;

    public int Tokens
    {
        get { return PlayerPrefs.GetInt("Tokens" + CharacterType, 0); }
    }

    public void AddTokens(int count)
    {
        PlayerPrefs.SetInt("Tokens" + CharacterType, Tokens + count);
    }
}

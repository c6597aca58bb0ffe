/*
 * Holds the level's character and its skin switcher.
 */
using UnityEngine;

public class LevelManager : SingletonMonoBehaviour<LevelManager>
{
    [SerializeField] private Character character;
    [SerializeField] private SkinSwitcher skinSwitcher;

    public Character Character
    {
        get { return character; }
    }

    public SkinSwitcher SkinSwitcher
    {
        get { return skinSwitcher; }
    }
}

/*
 * Tests of the roulette's slots (a headstart, the winner, a character token): InitSlot, AnimateSlot, ShowSlot and
 * ChangeWinSkinSlot.
 */
using System.Linq;
using AudioHelper;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests the roulette slot component on the base scene's slots; each slot's first child is the icon
/// that holds the spawned reward. InitSlot, with no argument or with a win, fills the icon
/// according to the slot and the reward. AnimateSlot reads the wheel's local x, which Wheel sets.
/// ShowSlot and ChangeWinSkinSlot act only on the slot holding the character token. PumpkinWin
/// builds that token from the shop's available characters, and PumpkinGUI finds the character's
/// "PumpkinGUI" particle object.
/// </summary>
public class RouletteTests : SceneTest
{
    [Fact]
    public void InitSlotFillsEachIconWithItsReward()
    {
        // Without a win, slot 1 must get the Revive model at the icon's origin.
        scene.Slots[1].InitSlot();
        Transform revive = Icon(1).GetChild(0);
        Assert.Equal("Revive(Clone)", revive.name);
        Assert.Equal(Vector3.zero, revive.localPosition);
        Assert.Equal(new Vector3(348, 155, 6), revive.eulerAngles);

        // One win goes to every slot: slot 0 shows a headstart, slot 1 the won character and slot
        // 2 some skin.
        RouletteRewardInfo win = PumpkinWin();
        foreach (GUIRouletteSlot slot in scene.Slots)
        {
            slot.InitSlot(win);
        }
        Transform headstart = Icon(0).GetChild(0);
        Assert.Equal("Headstart(Clone)", headstart.name);
        Assert.Equal(new Vector3(20, 0, 0), headstart.localPosition);
        Assert.Equal(new Vector3(342, 211, 8), headstart.eulerAngles);
        Transform character = Icon(1).GetChild(0);
        Assert.Equal("PumpkinJack(Clone)", character.name);
        Assert.Equal(new Vector3(70, 70, 70), character.localScale);
        Assert.Equal(new Vector3(0, 35, 0), character.localPosition);
        // In the roulette the character's particles stay inactive, and its animator is disabled
        // and flagged as in the shop.
        Assert.All(character.GetComponentsInChildren<ParticleSystem>(true), p => Assert.False(p.gameObject.activeSelf));
        Animator spin = character.GetComponentsInChildren<Animator>(true)[0];
        Assert.False(spin.enabled);
        Assert.True(spin.GetBool(Character.IS_IN_SHOP));
        Assert.InRange(spin.speed, 1, 9);
        Assert.False(character.GetComponent<SkinComponent>().FX.activeSelf);
        Assert.Contains(Icon(2).GetChild(0).name, Scene.SkinTypes.Select(t => t + "(Clone)"));

        // With no available characters, InitSlot changes the passed win itself to Headstart, so
        // the caller sees the fallback too.
        ShopManager.Instance.AvailableCharacters.Clear();
        scene.Slots[1].InitSlot(win);
        Assert.Equal(RouletteRewardType.Headstart, win.type);
        Assert.Equal("Headstart(Clone)", Icon(1).GetChild(0).name);
    }

    [Fact]
    public void AnimateSlotScalesByDistanceAndSpinsOncePerInit()
    {
        GUIRouletteSlot slot = scene.Slots[1];
        slot.InitSlot();
        // Far from the centre the slot is scaled to zero, and the spin sound stays silent even at
        // 2.2.
        Wheel(3);
        Assert.Equal(Vector3.zero, slot.transform.localScale);
        Assert.False(SoundManager.Instance.IsPlaying("roulette_spin"));
        Wheel(2.2f);
        Assert.False(SoundManager.Instance.IsPlaying("roulette_spin"));
        // At 1.575 the slot must be at half scale, 25 units up, and the spin sound must start.
        Wheel(1.575f);
        Assert.Equal(0.5f, slot.transform.localScale.x, 3);
        Assert.Equal(25f, slot.transform.localPosition.y, 2);
        Assert.True(SoundManager.Instance.IsPlaying("roulette_spin"));

        SoundManager.Instance.Stop("roulette_spin");
        // Passing the centre again while the sound is stopped must not replay it; only a new
        // InitSlot lets the sound play once more.
        Wheel(-0.5f);
        Assert.Equal(Vector3.one, slot.transform.localScale);
        Assert.False(SoundManager.Instance.IsPlaying("roulette_spin"));
        slot.InitSlot();
        Wheel(-0.5f);
        Assert.True(SoundManager.Instance.IsPlaying("roulette_spin"));
    }

    [Fact]
    public void ShowSlotRevealsTheWinnerAndHidesTheOthers()
    {
        scene.Slots[0].InitSlot();
        scene.Slots[1].InitSlot(PumpkinWin());
        GameObject pumpkinGUI = PumpkinGUI();
        // Both slots are shown, but only the winner plays the rare sound, activates PumpkinGUI and
        // keeps its icon visible.
        scene.Slots[0].ShowSlot();
        scene.Slots[1].ShowSlot();
        Assert.True(SoundManager.Instance.IsPlaying("get_character_rare"));
        Assert.True(pumpkinGUI.activeSelf);
        Assert.True(Icon(1).gameObject.activeSelf);
        Assert.False(Icon(0).gameObject.activeSelf);
    }

    [Fact]
    public void ChangeWinSkinSlotSwapsOnlyTheWinnersCharacterForACandy()
    {
        scene.Slots[0].InitSlot();
        scene.Slots[1].InitSlot(PumpkinWin());
        GameObject character = Icon(1).GetChild(0).gameObject;
        GameObject pumpkinGUI = PumpkinGUI();
        // Slot 0 holds no token, so its single child must stay as it is.
        scene.Slots[0].ChangeWinSkinSlot();
        scene.Slots[1].ChangeWinSkinSlot();
        // Unity's == reports a destroyed object as null, which Assert.Null would not.
        Assert.True(character == null);
        Assert.Equal("Candy(Clone)", Icon(1).GetChild(0).name);
        // The candy is the first child and a playing particle system is the second.
        Assert.True(Icon(1).GetChild(1).GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(1, Icon(0).childCount);

        scene.Slots[1].ShowSlot();
        // Once the character is gone, ShowSlot no longer activates the old PumpkinGUI.
        Assert.False(pumpkinGUI.activeSelf);
        scene.Slots[1].CleanSlot();
        Assert.Equal(0, Icon(1).childCount);
    }

    private RouletteRewardInfo PumpkinWin()
    {
        RouletteRewardInfo win = new RouletteRewardInfo();
        win.type = RouletteRewardType.CharacterToken;
        // Find yields null when the list holds no PumpkinJack.
        win.character = ShopManager.Instance.AvailableCharacters.Find(c => c.CharacterType == CharacterType.PumpkinJack);
        return win;
    }

    private Transform Icon(int slot)
    {
        return scene.Slots[slot].transform.GetChild(0);
    }

    private GameObject PumpkinGUI()
    {
        return Icon(1).GetComponentsInChildren<ParticleSystem>(true).First(p => p.name == "PumpkinGUI").gameObject;
    }

    private void Wheel(float x)
    {
        // Only slot 1 is animated; the wheel's local x is its only input.
        scene.Wheel.transform.localPosition = new Vector3(x, 0, 0);
        scene.Slots[1].AnimateSlot();
    }
}

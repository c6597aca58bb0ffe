/*
 * Tests of the skins: switching, setup, flight, sounds, shop spin, menu and CloneRotation.
 */
using System.Linq;
using AudioHelper;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests SkinSwitcher and SkinComponent on the level's character. Each test starts with Hellycopter
/// set by the constructor, and Skin switches to another type and returns the new skin's component.
/// The tests cover switching and saving, the effects built for a skin, flying up and down, sounds,
/// the shop spin, menu materials and effects, and CloneRotation. Sounds are checked through
/// SoundManager by key and animator flags through Character's constants. Active returns the
/// activeSelf of the named descendants, inactive ones included, in hierarchy order.
/// </summary>
public class SkinsTests : SceneTest
{
    /// <summary>
    /// Set after the base constructor has built the scene; switching to another type destroys it.
    /// </summary>
    private readonly SkinComponent skin;

    public SkinsTests()
    {
        skin = Skin(CharacterType.Hellycopter);
    }

    [Fact]
    public void SetSkinWithTypeSwapsTheSkinAndSavesItUnlessTrying()
    {
        SkinSwitcher switcher = LevelManager.Instance.SkinSwitcher;
        switcher.SetSkinWithType(CharacterType.Skull);
        // Unity's == reports the replaced, destroyed skin as null.
        Assert.True(skin == null);
        Assert.Equal("Skull(Clone)", LevelManager.Instance.Character.transform.GetChild(0).name);
        // While a character is only being tried, switching must leave LastCharacterID at the last
        // saved Skull.
        StatisticsManager.Instance.IsTryingCharacter = true;
        switcher.SetSkinWithType(CharacterType.Hellycopter);
        Assert.Equal((int)CharacterType.Skull, StatisticsManager.Instance.LastCharacterID);
        Assert.Equal("Skull", switcher.GetSkinWithType(CharacterType.Skull).name);
        Assert.Equal("SkullDeath", switcher.GetDeathFXWithType(CharacterType.Skull).name);
        // Bee has no death effect, so the lookup returns null.
        Assert.Null(switcher.GetDeathFXWithType(CharacterType.Bee));
    }

    [Fact]
    public void AwakeBuildsShieldExplosionsGuiClonesAndTrails()
    {
        Transform shield = skin.ShieldEffect.transform;
        Assert.Equal("Model", shield.parent.name);
        Assert.Equal(new Vector3(0, -0.5f, 0), shield.localPosition);
        Assert.Equal(0.17f, shield.localScale.x);
        // The explosion sits two levels below the same Model that holds the shield.
        Assert.Same(shield.parent, skin.ShieldExplosion.transform.parent.parent);
        ParticleSystem[] clones = skin.GetComponentsInChildren<ParticleSystem>(true).Where(p => p.name == "GuiFX(Clone)").ToArray();
        // Two GuiFX clones with start speeds of 70 and 130, in that order, both inactive.
        Assert.Equal(new[] { 70f, 130f }, clones.Select(c => c.startSpeed));
        Assert.All(clones, c => Assert.False(c.gameObject.activeSelf));
        Assert.Equal(LayerMask.NameToLayer("LineRender"), skin.GetComponentInChildren<Trail>().gameObject.layer);
    }

    [Fact]
    public void FlyingUpAndDownDriveSoundModelAnimatorAndEffects()
    {
        Transform model = skin.ShieldEffect.transform.parent;
        Animator spin = skin.GetComponentInChildren<Animator>();
        ParticleSystem flyUp = skin.ChilliFlyUp;
        // Flying up starts the skin's fly-up sound, squashes and tilts the model, sets the fly-up
        // flag and plays the fly-up particles.
        skin.FlyingUp();
        Assert.True(SoundManager.Instance.IsPlaying("helly_flyup"));
        Assert.Equal(0.95f, model.localScale.y);
        Assert.Equal(10f, model.localEulerAngles.z);
        Assert.True(spin.GetBool(Character.IS_FLY_UP));
        Assert.True(flyUp.isPlaying);
        // Flying down stops that sound, changes the squash and the tilt, sets the fly-down flag
        // and stops the particles.
        skin.FlyingDown();
        Assert.False(SoundManager.Instance.IsPlaying("helly_flyup"));
        Assert.Equal(0.97f, model.localScale.y);
        Assert.Equal(-12f, model.localEulerAngles.z);
        Assert.True(spin.GetBool(Character.IS_FLY_DOWN));
        Assert.False(flyUp.isPlaying);
        skin.ResetBoost();
        // ResetBoost must zero the emission rate of the fly-up effect's first child.
        Assert.Equal(0f, flyUp.transform.GetChild(0).GetComponent<ParticleSystem>().emission.rateOverTime.constant);
    }

    [Fact]
    public void SoundsLoopThePermanentKeyAndFallBackToBareKeys()
    {
        skin.PlayPermanentSound();
        Assert.True(SoundManager.Instance.IsPlaying("helly_permanent"));
        // The permanent sound must loop on SoundManager's AudioSource.
        Assert.True(SoundManager.Instance.GetComponent<AudioSource>().loop);
        skin.StopPermanentSound();
        Assert.False(SoundManager.Instance.IsPlaying("helly_permanent"));
        // Cop has no sounds of its own, so the bare "flyup" key plays and StopFlySounds stops it.
        SkinComponent cop = Skin(CharacterType.Cop);
        cop.FlyingUp();
        Assert.True(SoundManager.Instance.IsPlaying("flyup"));
        cop.StopFlySounds();
        Assert.False(SoundManager.Instance.IsPlaying("flyup"));
    }

    [Fact]
    public void ShopSpinSpeedsUpUntilTheSchedulerResetsIt()
    {
        Animator spin = skin.GetComponentInChildren<Animator>();
        skin.SetInShopSpinAnimation();
        Assert.True(spin.GetBool(Character.IS_IN_SHOP));
        // After 150 ms and one frame, the scheduled reset must have put the speed back to 1.
        System.Threading.Thread.Sleep(150);
        scene.Frame();
        Assert.Equal(1f, spin.speed);
    }

    [Fact]
    public void MenuSwapsMaterialsAndTogglesGuiClonesEffectsAndTrails()
    {
        SkinComponent pumpkin = Skin(CharacterType.PumpkinJack);
        string[] gui = { "GuiFX", "GuiFX(Clone)" };
        // Active lists the GuiFX original and its two clones in hierarchy order.
        pumpkin.SwitchSkinMaterials(true);
        pumpkin.ScaleGUIEffects(true);
        Assert.All(pumpkin.Rend, r => Assert.Equal("PumpkinJackActive", r.sharedMaterials[0].name));
        Assert.Equal(new[] { false, false, true }, Active(pumpkin, gui));
        pumpkin.SwitchSkinMaterials(false);
        pumpkin.ScaleGUIEffects(false);
        Assert.Equal(new[] { false, false, true }, Active(pumpkin, gui));
        // The second argument flips which GuiFX objects are shown, from the last clone to the
        // first.
        pumpkin.ScaleGUIEffects(false, true);
        Assert.Equal(new[] { false, true, false }, Active(pumpkin, gui));
        pumpkin.TurnOffEffectsGUI();
        // TurnOffEffectsGUI must deactivate all three effects; SwitchEffectsGUI(true) must turn on
        // only PumpkinGUI.
        Assert.Equal(new[] { false, false, false }, Active(pumpkin, "FX", "PumpkinInGame", "PumpkinGUI"));
        pumpkin.SwitchEffectsGUI(true);
        Assert.Equal(new[] { false, false, true }, Active(pumpkin, "FX", "PumpkinInGame", "PumpkinGUI"));
        GameObject trail = pumpkin.GetComponentInChildren<Trail>().gameObject;
        // Turning trails on and activating them must set the trail's fly-up flag and move it to
        // the Character layer.
        pumpkin.TurnOnTrails();
        pumpkin.ActiveTrails();
        Assert.True(trail.GetComponent<Animator>().GetBool(Character.IS_FLY_UP));
        Assert.Equal(LayerMask.NameToLayer("Character"), trail.layer);
    }

    [Fact]
    public void CloneRotationCopiesTheTargetsWorldRotation()
    {
        scene.Wheel.transform.localEulerAngles = new Vector3(0, 0, 45);
        scene.Frame();
        // After a frame, the first CloneRotation found must match the wheel's world rotation.
        Assert.Equal(scene.Wheel.transform.eulerAngles, Object.FindObjectsOfType<CloneRotation>()[0].transform.eulerAngles);
    }

    private static SkinComponent Skin(CharacterType type)
    {
        LevelManager.Instance.SkinSwitcher.SetSkinWithType(type);
        // Reads back the switcher's current Skin, which is the one just set.
        return LevelManager.Instance.SkinSwitcher.Skin.GetComponent<SkinComponent>();
    }

    private static bool[] Active(SkinComponent skin, params string[] names)
    {
        // Results follow GetComponentsInChildren's order, so equal names are told apart by their
        // position.
        return skin.GetComponentsInChildren<Transform>(true).Where(t => names.Contains(t.name)).Select(t => t.gameObject.activeSelf).ToArray();
    }
}

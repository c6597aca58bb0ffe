/*
 * Drives one character skin's visuals and sounds. On Awake it instantiates the shield and
 * shield-explosion objects under the model, builds two scaled copies of each GUI particle effect,
 * and puts the trails on the LineRender layer. During flight, FlyingUp and FlyingDown play or stop
 * the fly-up sound and particles, squash and tilt the model with DOTween tweens, and set flags on
 * the spin and trail animators. Sound keys are built once from a per-skin prefix chosen by
 * soundType and then cached. Menu code swaps materials with SwitchSkinMaterials, which also gates
 * ScaleGUIEffects, and uses the SwitchEffectsGUI variants to choose between in-game and GUI
 * particles.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using AudioHelper;

public class SkinComponent : MonoBehaviour
{
  /// <summary>
  /// Root of the skin's effects, exposed through FX; every GUI switching method below deactivates
  /// it before toggling its own effects.
  /// </summary>
  [SerializeField] private GameObject FX_root;

  /// <summary>
  /// Awake applies this as this object's local position and gives the shield the negated value
  /// under modelTransform; GUIRouletteSlot multiplies it by its character scale when placing a skin
  /// in an icon.
  /// </summary>
  public Vector3 offsetPosition;
  /// <summary>
  /// Z tilt in degrees for modelTransform: FlyingUp rotates to +range and FlyingDown to -(range +
  /// 2), so the default 10 gives +10 and -12.
  /// </summary>
  [SerializeField] private float shieldRotationRange = 10f;
  [SerializeField] private Animator spinAnimator;
  [SerializeField] private SkinnedMeshRenderer meshRenderer;
  [SerializeField] private SkinnedMeshRenderer spinRenderer;
  /// <summary>
  /// The whole array is assigned by SwitchSkinMaterials to both the main renderer and the spin
  /// renderer.
  /// </summary>
  [SerializeField] private Material[] activeCharacterMaterials;
  [SerializeField] private Material[] inactiveCharacterMaterials;
  /// <summary>
  /// Chooses the sound key prefix in PrefixForSkin.
  /// </summary>
  [SerializeField] private SkinSoundType soundType;


  /// <summary>
  /// Each entry is cloned twice in Awake, and ScaleGUIEffects relies on the same index matching
  /// both clone lists.
  /// </summary>
  [SerializeField] private ParticleSystem[] GUI_FX;
  /// <summary>
  /// These multiply a clone's start size, start speed and gravity: the first for an unselected
  /// character's display, the second for the selected one.
  /// </summary>
  [SerializeField] private float noSelectedGUIFXScale = 70f;
  [SerializeField] private float selectedGUIFXScale = 130f;
  [SerializeField] private ParticleSystem flyIdleEffect;
  [SerializeField] private ParticleSystem flyUpEffect;
  /// <summary>
  /// One instance is created under each flyUpEffectParentTransform entry, lazily, by
  /// UniqFlyUpEffects.
  /// </summary>
  [SerializeField] private GameObject flyUpEffectPrefab;
  [SerializeField] private GameObject[] flyUpEffectParentTransform;
  [SerializeField] private Animator[] trailAnimators;
  //Pumpkin
    [Header("Pumpkin")]
    [SerializeField] private ParticleSystem inGameEffect;
    [SerializeField] private ParticleSystem GUIEffect;
    //popCorn
    [Header("popCorn")]
    [SerializeField] private ParticleSystem ingamePopEffect;
    [SerializeField] private ParticleSystem GUIPopEffect;
    // Skull
    [Header("Skull")]
    [SerializeField] private ParticleSystem skullGUIEffect;
    //hermit
    [Header("Hermit")]
    [SerializeField] private ParticleSystem spinEffect;
    //Corn
    [Header("Corn")]
    [SerializeField] private ParticleSystem fireEffect;

    //Shield
    [Header("Shield")]
    [SerializeField] private GameObject ShieldPrefab;
    [SerializeField] private GameObject ShieldExplosionPrefab;

    [SerializeField] private Transform modelTransform;

    /// <summary>
    /// These lists run parallel to GUI_FX by index: _70 holds the clones scaled by
    /// noSelectedGUIFXScale and _130 those scaled by selectedGUIFXScale, whatever the serialized
    /// values are.
    /// </summary>
    private List<ParticleSystem> GUI_FX_Scaled_70 = new List<ParticleSystem>();
    private List<ParticleSystem> GUI_FX_Scaled_130 = new List<ParticleSystem>();
    private List<ParticleSystem> uniqFlyUpEffects = new List<ParticleSystem>();
    private List<Color> colors = new List<Color>();

    /// <summary>
    /// Built on first read and cached, e.g. Hellycopter gives "helly_flyup"; if PrefixForSkin
    /// returns null, concatenation gives plain "flyup", which is then cached.
    /// </summary>
    private string FlyUpSoundKey
    {
        get
        {
            if (flyUpSoundKey == null)
            {
                flyUpSoundKey = PrefixForSkin() + "flyup";
            }
            return flyUpSoundKey;
        }
    }

    /// <summary>
    /// Built and cached the same way as FlyUpSoundKey, e.g. "helly_permanent".
    /// </summary>
    private string PermanentSoundKey
    {
        get
        {
            if (permanentSoundKey == null)
            {
                permanentSoundKey = PrefixForSkin() + "permanent";
            }
            return permanentSoundKey;
        }
    }

    /// <summary>
    /// Fills the list only while it is empty. Each prefab instance gets its parent first, then its
    /// local position, rotation and scale are reset so it sits exactly on that parent. Only the
    /// first ParticleSystem found in each instance is listed; an instance without one stays in the
    /// scene unlisted.
    /// </summary>
    private List<ParticleSystem> UniqFlyUpEffects
    {
        get
        {
            if (uniqFlyUpEffects.Count <= 0)
            {
                if (flyUpEffectPrefab != null && flyUpEffectParentTransform.Length > 0)
                {
                    for (int i = 0; i < flyUpEffectParentTransform.Length; i++)
                    {
                        var obj = Instantiate(flyUpEffectPrefab);

                        obj.transform.parent = flyUpEffectParentTransform[i].transform;
                        obj.transform.localPosition = Vector3.zero;
                        obj.transform.localEulerAngles = Vector3.zero;
                        obj.transform.localScale = Vector3.one;

                        var particle = obj.GetComponentInChildren<ParticleSystem>();
                        if (particle != null)
                        {
                            uniqFlyUpEffects.Add(particle);
                        }
                    }
                }
            }
            return uniqFlyUpEffects;
        }
    }

    private Transform shieldTransform;

    private string flyUpSoundKey;
    private string flyDownSoundKey;
    private string permanentSoundKey;
    private Trail[] trails;

    /// <summary>
    /// Set by SwitchSkinMaterials; ScaleGUIEffects acts only while this is true, unless forced.
    /// </summary>
    private bool isActiveEffects = false;
    
    /// <summary>
    /// The first child of flyUpEffect, whose time-based emission ResetBoost can zero.
    /// </summary>
    private ParticleSystem flyUpEffectBoost;
    private GameObject shieldEffect;
    private ParticleSystem shieldExplosion;
    private ParticleSystem shieldMediumExplosion;
    private ParticleSystem shieldSmallExplosion;

    /// <summary>
    /// Cached on first access; GetComponentsInChildren returns an empty array rather than null, so
    /// the search runs once and covers only active children.
    /// </summary>
    private Trail[] Trails
    {
        get
        {

            if (trails == null)
            {
                trails = GetComponentsInChildren<Trail>();
            }
            return trails;
        }
    }
    //evil cheese
    [Header("Evil Cheese efect")]
    [SerializeField] private ParticleSystem evilCheeseEffect;
    private Animator evilTrail;
    //Chilli
    private SkinnedMeshRenderer[] rend;
    [Header("Chilli Effect")]
    [SerializeField] private ParticleSystem chilliEffectParticleSystem;

    /// <summary>
    /// Order matters here: the boost, shield and explosion references and the GUI clones must exist
    /// before the flight and menu methods use them.
    /// </summary>
    private void Awake()
    {
        if (flyUpEffect != null)
            flyUpEffect.Stop(true);
        if (spinEffect != null)
            spinEffect.Stop(true);

        // Requires flyUpEffect to be assigned and to have at least one child, because GetChild(0)
        // is called on it directly.
        var boost = flyUpEffect.transform.GetChild(0);
        if (boost != null)
        {
            flyUpEffectBoost = boost.GetComponent<ParticleSystem>();
        }

        // The shield is parented to modelTransform, so it follows the tilt and squash tweens
        // applied there.
        shieldEffect = Instantiate(ShieldPrefab, modelTransform);
        shieldTransform = shieldEffect.transform;
        shieldTransform.localPosition = -offsetPosition;
        // Dividing by the model's x scale cancels that scale for a uniformly scaled model, leaving
        // the shield at 0.34 relative to the model's parent; e.g. a model scale of 2 gives a local
        // scale of 0.17.
        shieldTransform.localScale = Vector3.one * 0.34f / modelTransform.localScale.x;

        // The prefab must carry a ShieldExplosions component; its three systems are copied into
        // the fields exposed by the Shield*Explosion properties.
        var explosions = Instantiate(ShieldExplosionPrefab, modelTransform);
        var explosionsInfo = explosions.GetComponent<ShieldExplosions>();

        shieldExplosion = explosionsInfo.shieldExplosion;
        shieldMediumExplosion = explosionsInfo.shieldMediumExplosion;
        shieldSmallExplosion = explosionsInfo.shieldSmallExplosion;

        transform.localPosition = offsetPosition;

        // Each call appends one pair of clones per GUI_FX entry. Trails start on the LineRender
        // layer until ActiveTrails moves them.
        CreateGUIEffectsScaled();
        DeactiveTrails();
    }

    /// <summary>
    /// These properties return the shield objects created in Awake, so they are null until Awake
    /// has run.
    /// </summary>
    public GameObject ShieldEffect
    {
        get
        {
            return shieldEffect;
        }
    }
    public ParticleSystem ShieldExplosion
    {
        get
        {
            return shieldExplosion;
        }
    }
    public ParticleSystem ShieldMediumExplosion
    {
        get
        {
            return shieldMediumExplosion;
        }
    }
    public ParticleSystem ShieldSmallExplosion
    {
        get
        {
            return shieldSmallExplosion;
        }
    }
    public GameObject FX
    {
        get
        {
            return FX_root;
        }
    }

    public ParticleSystem EvilcheeseEffect
    {
        get
        {
            return evilCheeseEffect;
        }
    }


    /// <summary>
    /// Searches active children again on every access and keeps only the latest result in rend.
    /// </summary>
    public SkinnedMeshRenderer[] Rend
    {
        get
        {
            rend = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            return rend;
        }

    }

    /// <summary>
    /// The sound, squash (y to 0.95) and tilt start only when the fly-up sound isn't already
    /// playing, so repeated calls don't restart the 0.2 s tweens; the particle and animator changes
    /// run on every call.
    /// </summary>
    public void FlyingUp()
    {
        if (!SoundManager.Instance.IsPlaying(FlyUpSoundKey))
        {
            AudioManager.PlaySingleAudioWithKey(FlyUpSoundKey);
            modelTransform.DOScale(new Vector3(1, 0.95f, 1), 0.2f);
            modelTransform.DORotate(new Vector3(0, 0, shieldRotationRange), 0.2f);
        }

        if (spinAnimator != null)
        {
            // All three flags are set, so the spin animator leaves the down state even if
            // FlyingDown set it.
            spinAnimator.SetBool(Character.IS_FLY_ENABLE, true);
            spinAnimator.SetBool(Character.IS_FLY_UP, true);
            spinAnimator.SetBool(Character.IS_FLY_DOWN, false);
        }

        if (flyIdleEffect != null)
            flyIdleEffect.Stop(true);
        if (flyUpEffect != null)
            flyUpEffect.Play(true);
        if (spinEffect != null)
            spinEffect.Play(true);
        foreach (var particle in UniqFlyUpEffects)
            particle.Play(true);

        foreach (var trail in trailAnimators)
            trail.SetBool(Character.IS_FLY_UP, true);
    }
    /// <summary>
    /// Acts only when the boost emits by distance (a non-zero constant rate over distance); it then
    /// zeroes the rate over time and leaves distance emission running, e.g. a rate over distance of
    /// 5 keeps emitting while the bird moves.
    /// </summary>
    public void ResetBoost()
    {
        if (flyUpEffectBoost != null)
        {
            if (flyUpEffectBoost.emission.rateOverDistance.constant != 0)
            {
                // The emission module is Unity's interface to the native system, so writing to
                // this local copy changes the particle system.
                ParticleSystem.EmissionModule em = flyUpEffectBoost.emission;
                em.rateOverTime = 0;
            }
        }
    }

    /// <summary>
    /// Unlike FlyingUp, this runs its sound stop and tweens every call: it squashes to y 0.97 and
    /// tilts to -(range + 2) over 0.2 s. IS_FLY_ENABLE stays as FlyingUp left it.
    /// </summary>
    public void FlyingDown()
    {
        AudioManager.StopAudioWithKey(FlyUpSoundKey, 0f);

        modelTransform.DOScale(new Vector3(1, 0.97f, 1), 0.2f);
        modelTransform.DORotate(new Vector3(0, 0, -shieldRotationRange - 2), 0.2f);

        if (spinAnimator != null)
        {
            spinAnimator.SetBool(Character.IS_FLY_UP, false);
            spinAnimator.SetBool(Character.IS_FLY_DOWN, true);
        }

        if (flyUpEffect != null)
            flyUpEffect.Stop(true);
        if (spinEffect != null)
            spinEffect.Stop(true);
        foreach (var particle in UniqFlyUpEffects)
            particle.Stop(true);

        foreach (var trail in trailAnimators)
            trail.SetBool(Character.IS_FLY_UP, false);
    }

    /// <summary>
    /// Integer Random.Range excludes its maximum, so the speed is 1 to 9. After 0.1 s the Scheduler
    /// restores speed 1, so each shop skin advances its spin by a random amount first.
    /// </summary>
    public void SetInShopSpinAnimation()
    {
        if (spinAnimator != null)
        {
            spinAnimator.SetBool(Character.IS_IN_SHOP, true);
            spinAnimator.speed = Random.Range(1, 10);
            Scheduler.Instance.CallMethodWithDelay(this, () => { spinAnimator.speed = 1; }, 0.1f);
        }
    }

    /// <summary>
    /// Starts the sound only if it isn't already playing, so repeated calls don't stack loops of
    /// the same key.
    /// </summary>
    public void PlayPermanentSound()
    {
        if (!SoundManager.Instance.IsPlaying(PermanentSoundKey))
        {
            SoundManager.Instance.Play(PermanentSoundKey, true);
        }
    }

    public void StopPermanentSound()
    {
        SoundManager.Instance.Stop(PermanentSoundKey);
    }

    public void StopFlySounds()
    {
        SoundManager.Instance.Stop(FlyUpSoundKey);
    }
    /// <summary>
    /// Clones each GUI effect twice under the original's parent with the same local pose, scales
    /// start size, speed and gravity, deactivates the clones and records them. koef is 1, so it
    /// leaves the factors unchanged; e.g. a start size of 0.02 becomes 1.4 at 70 and 2.6 at 130.
    /// </summary>
    public void CreateGUIEffectsScaled()
    {
        float koef = 1f;

        foreach (var ps in GUI_FX)
        {
            var clone = Instantiate(ps);
            // The parent is assigned after Instantiate, so the local position and rotation are
            // copied explicitly further down.
            clone.transform.parent = ps.transform.parent;

            clone.startSize *= noSelectedGUIFXScale * koef;
            clone.startSpeed *= noSelectedGUIFXScale * koef;
            clone.gravityModifier *= noSelectedGUIFXScale * koef;

            clone.transform.localPosition = ps.transform.localPosition;
            clone.transform.localRotation = ps.transform.localRotation;

            clone.gameObject.SetActive(false);
            GUI_FX_Scaled_70.Add(clone);

            clone = Instantiate(ps);
            clone.transform.parent = ps.transform.parent;

            clone.startSize *= selectedGUIFXScale * koef;
            clone.startSpeed *= selectedGUIFXScale * koef;
            clone.gravityModifier *= selectedGUIFXScale * koef;

            clone.transform.localPosition = ps.transform.localPosition;
            clone.transform.localRotation = ps.transform.localRotation;

            clone.gameObject.SetActive(false);
            GUI_FX_Scaled_130.Add(clone);
        }
    }
    /// <summary>
    /// Hides every original and shows exactly one clone per effect: the selected-scale one when
    /// isSelectedCharacter is true, otherwise the unselected one.
    /// </summary>
    public void ScaleGUIEffects(bool isSelectedCharacter, bool forced = false)
    {
        if (isActiveEffects || forced)
        {
            for (int i = 0; i < GUI_FX_Scaled_70.Count; i++)
            {
                GUI_FX[i].gameObject.SetActive(false);
                GUI_FX_Scaled_70[i].gameObject.SetActive(!isSelectedCharacter);
                GUI_FX_Scaled_130[i].gameObject.SetActive(isSelectedCharacter);
            }
        }
    }
    //Pumpkin
    public void SwitchEffectsGUI(bool isGUISkin)
    {
        // Shows the Pumpkin GUI effect when isGUISkin is true and the in-game effect otherwise;
        // both are toggled only when assigned.
        FX_root.SetActive(false);

        if (inGameEffect != null)
        {
            inGameEffect.gameObject.SetActive(!isGUISkin);
        }
        if (GUIEffect != null)
        {
            GUIEffect.gameObject.SetActive(isGUISkin);
        }
    }
    /// <summary>
    /// Only the skull GUI effect is toggled; this skin has no in-game counterpart here.
    /// </summary>
    public void SkullSwitchEffectsGUI(bool isGUISkin)
    {
        FX_root.SetActive(false);
        if (skullGUIEffect != null)
        {
            skullGUIEffect.gameObject.SetActive(isGUISkin);
        }
    }
    /// <summary>
    /// Only the in-game popcorn effect is toggled, off for GUI display and on otherwise;
    /// GUIPopEffect is not touched.
    /// </summary>
    public void PopCornSwitchEffectGUI(bool isGUISkin)
    {
        FX_root.SetActive(false);

        if (ingamePopEffect != null)
        {
            ingamePopEffect.gameObject.SetActive(!isGUISkin);
        }
    }
    public void TurnOffEffectsGUI()
    {
        // Hides the root and both Pumpkin effects, whatever isGUISkin was last used.
        FX_root.SetActive(false);

        if (inGameEffect != null)
        {
            inGameEffect.gameObject.SetActive(false);
        }
        if (GUIEffect != null)
        {
            GUIEffect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Assigning sharedMaterials replaces the renderers' material arrays without creating
    /// per-renderer material instances. It also records the state that gates ScaleGUIEffects.
    /// </summary>
    public void SwitchSkinMaterials(bool isActive)
    {
        meshRenderer.sharedMaterials = isActive ? activeCharacterMaterials : inactiveCharacterMaterials;
        if (spinRenderer != null)
        {
            spinRenderer.sharedMaterials = isActive ? activeCharacterMaterials : inactiveCharacterMaterials;
        }
        isActiveEffects = isActive;
    }

    /// <summary>
    /// Sets only the trail animators' flag, without the sounds, tweens or particles that FlyingUp
    /// also starts.
    /// </summary>
    public void TurnOnTrails()
    {
        foreach (var trail in trailAnimators)
            trail.SetBool(Character.IS_FLY_UP, true);
    }

    /// <summary>
    /// Changes only the layer of each cached trail's own object, not its children; DeactiveTrails
    /// moves them back to LineRender.
    /// </summary>
    public void ActiveTrails()
    {
        foreach (var trail in Trails)
            trail.gameObject.layer = LayerMask.NameToLayer("Character");
    }

    public void DeactiveTrails()
    {
        foreach (var trail in Trails)
            trail.gameObject.layer = LayerMask.NameToLayer("LineRender");
    }

    /// <summary>
    /// Maps soundType to a sound key prefix; any value not listed returns null, and the sound keys
    /// then fall back to bare "flyup" and "permanent".
    /// </summary>
    private string PrefixForSkin()
    {
        switch (soundType)
        {
            case SkinSoundType.Hellycopter:
                return "helly_";
            case SkinSoundType.Catacopter:
                return "catacopter_";
            case SkinSoundType.PizzaTurtle:
                return "pizzaturtle_";
            case SkinSoundType.Cheesy:
                return "cheesy_";
            case SkinSoundType.FlyingRam:
                return "flyingram_";
            case SkinSoundType.Otto:
                return "otto_";
            case SkinSoundType.AlienInvader:
                return "alieninvader_";
            case SkinSoundType.MrFluffy:
                return "mrfluffy_";
            case SkinSoundType.ClockworkBird:
                return "clockworkbird_";
            case SkinSoundType.PumpkinJack:
                return "pumpkinjack_";
            case SkinSoundType.Spooky:
                return "spooky_";
            case SkinSoundType.RoboFlyer:
                return "roboflyer_";
            case SkinSoundType.OfficerDonut:
                return "officerdonut_";
            case SkinSoundType.BurgerPlane:
                return "burgerplane_";
            case SkinSoundType.MrsGoldy:
                return "mrsgoldy_";
            case SkinSoundType.Bee:
                return "bee_";
            case SkinSoundType.Sushi:
                return "sushi_";
            case SkinSoundType.Hermit:
                return "hermit_";
            case SkinSoundType.PopCorn:
                return "popcorn_";
            case SkinSoundType.Skull:
                return "skull_";
            case SkinSoundType.Plant:
                return "plant_";
            case SkinSoundType.Dragon:
                return "dragon_";
            case SkinSoundType.Chilli:
                return "chilli_";
            case SkinSoundType.Corn:
                return "corn_";
            case SkinSoundType.Garlic:
                return "garlic_";
        }
        return null;
    }

    // Chilli efect
    public ParticleSystem ChilliFlyUp
    {
        // Returns the general flyUpEffect, the same system that FlyingUp plays and FlyingDown
        // stops.
        get
        {
            return flyUpEffect;
        }
    }

    public ParticleSystem ChilliEffectParticleSystem
    {
        get
        {
            return chilliEffectParticleSystem;
        }
    }
}

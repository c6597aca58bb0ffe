/*
 * Shows one slot of the prize roulette. InitSlot fills the slot's icon with a headstart, revive or
 * character model according to the slot's reward type, using prefabs from RouletteManager. The
 * winner slot takes its type from the passed win info, while other slots pick a random character
 * for a character reward. AnimateSlot scales each slot by its horizontal world distance from x = 0
 * and plays a spin sound once as the slot passes the centre. ShowSlot reveals the winner's GUI
 * effects and hides the other slots, and ChangeWinSkinSlot replaces the winner's character with a
 * candy and sparks.
 */
using TMPro;
using UnityEngine;
using AudioHelper;

public class GUIRouletteSlot : MonoBehaviour
{
    [SerializeField] private bool isWinnerSlot;
    [SerializeField] private RouletteRewardType type = RouletteRewardType.ReviveToken;
    [SerializeField] private int boneNumber;
    [SerializeField] private Transform IconTransform;
    [SerializeField] private AnimationCurve curve;
    [SerializeField] private GameObject candy;
    [SerializeField] private ParticleSystem sparks;

    [SerializeField] private TextMeshProUGUI label;

    private GameObject IconGameObject;
    private Transform cachedTransform;
    /// <summary>
    /// These are world x distances: beyond 2.5 the slot is hidden, within 0.65 it is full size, and
    /// in between it shrinks and rises along curve.
    /// </summary>
    private const float SCALE_MIN_RANGE = 2.5f;
    private const float SCALE_MAX_RANGE = 0.65f;
    private GameObject character;
    /// <summary>
    /// Uniform scale for the character model and the candy inside the icon; it also multiplies the
    /// skin's offsetPosition.
    /// </summary>
    private float characterScale = 70;
    private float coinsScale = 50;

    public Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = transform;
            }
            return this.cachedTransform;
        }
    }
    /// <summary>
    /// Reads the parent on first access and caches it, so a later reparent isn't reflected.
    /// </summary>
    public Transform CachedParentTransform
    {
        get
        {
            if (cachedParentTransform == null)
            {
                cachedParentTransform = CachedTransform.parent;
            }
            return cachedParentTransform;
        }
    }

    public int BoneNumber
    {
        get
        {
            return boneNumber;
        }
    }

    private GameObject candyClone;
    private ParticleSystem sparksClone;

    private void Awake()
    {
        IconGameObject = this.IconTransform.gameObject;
    }

    /// <summary>
    /// Resets the sound flag so AnimateSlot can play again, removes the candy and previous content,
    /// then builds new content for the type.
    /// </summary>
    public void InitSlot(RouletteRewardInfo winInfo = null)
    {
        isSoundPlayed = false;
        CleanSlot();
        if (content != null)
        {
            Destroy(content);
        }
        SetActiveSlotObjects(true);

        if (isWinnerSlot && winInfo != null)
        {
            type = winInfo.type;
        }
        IconTransform.localRotation = Quaternion.identity;

        switch (type)
        {
            case RouletteRewardType.Headstart:
                PrepareHeadstart(Instantiate(RouletteManager.Instance.GetPrefabByName(RouletteManager.ROULETTE_MANAGER_HEADSTART_NAME)));
                break;
            case RouletteRewardType.ReviveToken:
                PrepareRevive(Instantiate(RouletteManager.Instance.GetPrefabByName(RouletteManager.ROULETTE_MANAGER_REVIVE_NAME)));
                break;
            case RouletteRewardType.CharacterToken:
                if (!RouletteManager.Instance.IsAvalaibleCharacters)
                {
                    // With no characters available, a character reward falls back to Headstart and
                    // writes that back into winInfo so the caller sees it. The recursive call has
                    // no win info, so type stays Headstart and a headstart is built.
                    this.type = RouletteRewardType.Headstart;
                    if (winInfo != null)
                    {
                        winInfo.type = type;
                    }
                    this.InitSlot();
                }
                else
                {
                    // A non-winner slot ignores any passed info and shows a random character; the
                    // winner shows winInfo's character. If winInfo is still null, no character is
                    // created.
                    if (!isWinnerSlot)
                    {
                        winInfo = RouletteManager.Instance.GetRandomCharacter();
                    }
                    if (winInfo != null)
                    {
                        content = GetSkinWithRouletteRewardInfo(winInfo);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Acts only on the winner slot: destroys the shown character and places a candy clone and a
    /// playing sparks clone in the icon at fixed offsets; CleanSlot removes them.
    /// </summary>
    public void ChangeWinSkinSlot()
    {
        if (isWinnerSlot)
        {
            Destroy(character);
            candyClone = Instantiate(candy);
            candyClone.transform.parent = IconTransform;
            candyClone.transform.localScale = new Vector3(characterScale, characterScale, characterScale);
            candyClone.transform.localPosition = new Vector3(-60, -50, 0);
            sparksClone = Instantiate(sparks);
            sparksClone.Play();
            sparksClone.transform.parent = IconTransform;
            sparksClone.transform.localScale = Vector3.one;
            sparksClone.transform.localPosition = new Vector3(-67, -45, 0);
        }
    }

    public void CleanSlot()
    {
        // Candy and sparks are always created together, so the candy reference alone decides
        // whether both are destroyed.
        if (candyClone != null)
        {
            Destroy(candyClone);
            Destroy(sparksClone.gameObject);
            candyClone = null;
        }
    }
    /// <summary>
    /// Places the skin at its offset times characterScale, e.g. an offset of (0, 0.5, 0) becomes
    /// (0, 35, 0). Active particle systems are hidden and the first child Animator is disabled; the
    /// prefab must have one, or this throws. The shop spin and GUI-off calls then run on its
    /// SkinComponent.
    /// </summary>
    private GameObject GetSkinWithRouletteRewardInfo(RouletteRewardInfo info)
    {
        IconTransform.localPosition = Vector3.zero;

        //get character prefab
        character = Instantiate(LevelManager.Instance.SkinSwitcher.GetSkinWithType(info.character.CharacterType));
        character.transform.parent = IconTransform;
        character.transform.localPosition = character.GetComponent<SkinComponent>().offsetPosition * characterScale;
        character.transform.localScale = new Vector3(characterScale, characterScale, characterScale);
        var particles = character.GetComponentsInChildren<ParticleSystem>();
        foreach (var particle in particles)
        {
            particle.gameObject.SetActive(false);
        }

        character.GetComponentInChildren<Animator>().enabled = false;

        var skinComponent = character.GetComponent<SkinComponent>();
        if (skinComponent != null)
        {
            skinComponent.SetInShopSpinAnimation();
            skinComponent.TurnOffEffectsGUI();
        }

        if (particles.Length > 0)
        {
            particles[0].gameObject.SetActive(false);
        }

        return character;
    }
    private GameObject content;

    private void PrepareCoins(GameObject coins)
    {
        coins.transform.parent = IconTransform;

        coins.transform.localPosition = Vector3.zero;
        coins.transform.localScale = new Vector3(coinsScale, coinsScale, coinsScale);
        // eulerAngles sets a world rotation, so the pose stays the same however the icon itself is
        // rotated.
        coins.transform.eulerAngles = new Vector3(340, 330, 10);

        content = coins;
    }

    private void PrepareHeadstart(GameObject headstart)
    {
        Transform headstartTransform = headstart.transform;
        headstartTransform.parent = IconTransform;

        // Vector2 converts to a Vector3 with z 0; the rotation below is world-space, as with the
        // other prepared rewards.
        headstartTransform.localPosition = new Vector2(20f, 0);
        headstartTransform.localScale = Vector3.one;
        headstartTransform.eulerAngles = new Vector3(342, 211, 8);

        content = headstart;
    }

    private void PrepareRevive(GameObject revive)
    {
        Transform reviveTransform = revive.transform;
        reviveTransform.parent = IconTransform;

        reviveTransform.localPosition = Vector3.zero;
        reviveTransform.localScale = Vector3.one;
        reviveTransform.eulerAngles = new Vector3(348, 155, 6);

        content = revive;
    }

    private void SetActiveSlotObjects(bool activated)
    {
        IconGameObject.SetActive(activated);
    }

    /// <summary>
    /// The winner plays the rare-character sound whatever its reward type and turns on its
    /// character's GUI effects through all three switch methods; other slots hide their icon.
    /// </summary>
    public void ShowSlot()
    {
        if (isWinnerSlot)
        {
            AudioManager.PlayAudioWithKey("get_character_rare");
            if (character != null)
            {
                SkinComponent skinComp = character.GetComponent<SkinComponent>();
                if (skinComp != null)
                {
                    skinComp.SwitchEffectsGUI(true);
                    skinComp.SkullSwitchEffectsGUI(true);
                    skinComp.PopCornSwitchEffectGUI(true);
                }
            }
        }
        else
        {
            SetActiveSlotObjects(false);
        }
    }

    private Transform cachedParentTransform;

    public void AnimateSlot()
    {
        // Using the absolute world x treats x = 0 as the roulette centre. For example, a distance
        // of 1.575 gives x = (1.575 − 0.65) / 1.85 = 0.5; if curve(0.5) = 0.4, the scale is 0.6
        // and the slot is lifted by 20.
        float slotDist = Mathf.Abs(CachedTransform.position.x);

        if (slotDist > SCALE_MIN_RANGE)
        {
            CachedTransform.localScale = Vector3.zero;
            CachedTransform.localPosition = Vector3.zero;
        }
        else if (slotDist <= SCALE_MIN_RANGE && slotDist > SCALE_MAX_RANGE)
        {
            float x = (slotDist - SCALE_MAX_RANGE) / (SCALE_MIN_RANGE - SCALE_MAX_RANGE);
            float k = 1 - curve.Evaluate(x);
            CachedTransform.localScale = new Vector3(k, k, k);
            CachedTransform.localPosition = new Vector2(0, curve.Evaluate(x) * 50f);
        }
        else
        {
            CachedTransform.localScale = Vector3.one;
            CachedTransform.localPosition = Vector3.zero;
        }
        // Plays the spin sound the first time the slot comes within 2 world units of x = 0; the
        // flag stays set until the next InitSlot.
        if (nearlyEqual(slotDist, 0, 2f) && !isSoundPlayed)
        {
            isSoundPlayed = true;
            AudioManager.PlayAudioWithKey("roulette_spin");
        }
    }

    private bool isSoundPlayed;

    /// <summary>
    /// Compares by absolute difference. The equality shortcut covers equal infinities, where the
    /// subtraction would give NaN and fail the epsilon test.
    /// </summary>
    public static bool nearlyEqual(float a, float b, float epsilon)
    {
        float diff = Mathf.Abs(a - b);

        if (a == b) { // shortcut, handles infinities
            return true;
        }
        return diff <= epsilon;
    }
}

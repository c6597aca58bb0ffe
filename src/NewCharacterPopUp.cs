/*
 * The popup that shows a newly given character.
 */
using TMPro;
using UnityEngine;

public class NewCharacterPopUp : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI label;

    public void NewCharacterInfo(CharacterType type)
    {
        label.text = type.ToString();
    }
}

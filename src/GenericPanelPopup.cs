/*
 * A popup with a header, a body and a button label, filled with localised texts.
 */
using TMPro;
using UnityEngine;

public class GenericPanelPopup : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI headerLabel;
    [SerializeField] private TextMeshProUGUI bodyLabel;
    [SerializeField] private TextMeshProUGUI buttonLabel;

    public void SetGenericPopup(string header, string body, string button)
    {
        headerLabel.text = LocalisationManager.Instance.GetTextByKey(header);
        bodyLabel.text = LocalisationManager.Instance.GetTextByKey(body);
        buttonLabel.text = LocalisationManager.Instance.GetTextByKey(button);
    }
}

/*
 * The results menu: shows the player's headstart count.
 */
using TMPro;
using UnityEngine;

public class ResultPanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI headstartLabel;

    public void UpdateHeadstartLabel(int headstarts)
    {
        headstartLabel.text = headstarts.ToString();
    }
}

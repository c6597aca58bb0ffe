/*
 * One mission row in the menu: keeps its mission and shows its localised text.
 */
using TMPro;
using UnityEngine;

public class Mission : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI label;

    private MissionObject missionObject;

    public MissionObject MissionObject
    {
        get { return missionObject; }
    }

    public void Init(MissionObject mission)
    {
        missionObject = mission;
        label.text = string.Format(LocalisationManager.Instance.GetTextByKey(mission.LocalisationKey), mission.MissionMaxValue);
    }
}

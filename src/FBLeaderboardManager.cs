/*
 * The Facebook leaderboard: one row under this object for the player and for each friend.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FBLeaderboardManager : SingletonMonoBehaviour<FBLeaderboardManager>
{
    [SerializeField] private GameObject rowPrefab;

    private List<GameObject> rows = new List<GameObject>();

    public void Initialize()
    {
        foreach (GameObject row in rows)
        {
            Destroy(row);
        }
        rows.Clear();

        AddRow(FBManager.Instance.myOfflineUser);
        foreach (FacebookUser user in FBManager.Instance.fbUsers)
        {
            AddRow(user);
        }
    }

    private void AddRow(FacebookUser user)
    {
        GameObject row = Instantiate(rowPrefab, transform);
        row.GetComponentInChildren<TextMeshProUGUI>().text = user.name;
        user.fbldb = row;
        rows.Add(row);
    }
}

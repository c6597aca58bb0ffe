/*
 * Keeps the temporary list of Facebook users for scoring.
 */
using System.Collections.Generic;

public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
{
    private List<FacebookUser> tempFBList = new List<FacebookUser>();

    public void CleanTempFBList()
    {
        tempFBList.Clear();
    }
}

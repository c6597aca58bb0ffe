/*
 * Asks Facebook for the app's scores and gives each friend in FBManager its score.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookScorePicker : SingletonMonoBehaviour<FacebookScorePicker>
{
    public void GetScores()
    {
        FB.API("/" + FB.AppId + "/scores", HttpMethod.GET, OnScores);
    }

    private void OnScores(IResult result)
    {
        if (result.Error != null)
        {
            return;
        }

        List<object> entries = (List<object>)result.ResultDictionary["data"];
        foreach (object entry in entries)
        {
            Dictionary<string, object> scoreEntry = (Dictionary<string, object>)entry;
            Dictionary<string, object> user = (Dictionary<string, object>)scoreEntry["user"];
            string id = (string)user["id"];
            int score = Convert.ToInt32(scoreEntry["score"]);
            foreach (FacebookUser fbUser in FBManager.Instance.fbUsers)
            {
                if (fbUser.id == id)
                {
                    fbUser.score = score;
                }
            }
        }

        FBManager.Instance.CheckFBUsersAvailability();
    }
}

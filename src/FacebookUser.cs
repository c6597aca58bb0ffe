/*
 * A leaderboard user: the player, a Facebook friend or a generated bot. The constructor's
 * parameters carry the field names, so Newtonsoft can rebuild saved bots through it.
 */
using Newtonsoft.Json;
using UnityEngine;

public class FacebookUser
{
    public string id;
    public string name;
    public int score;
    public string pictureUrl;
    public bool isRealUser;
    public int character;
    public int water;

    [JsonIgnore] public GameObject fbldb;

    public FacebookUser(string id, string name, int score, string pictureUrl, bool isRealUser, int character, int water)
    {
        this.id = id;
        this.name = name;
        this.score = score;
        this.pictureUrl = pictureUrl;
        this.isRealUser = isRealUser;
        this.character = character;
        this.water = water;
    }
}

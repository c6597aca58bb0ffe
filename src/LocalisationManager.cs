/*
 * Gives the game's texts by key, read in Awake from Resources/Localisation.json.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class LocalisationManager : SingletonMonoBehaviour<LocalisationManager>
{
    private Dictionary<string, string> texts;

    protected override void Awake()
    {
        base.Awake();
        TextAsset asset = Resources.Load<TextAsset>("Localisation");
        texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
    }

    public string GetTextByKey(string key)
    {
        string text;
        if (texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }
}

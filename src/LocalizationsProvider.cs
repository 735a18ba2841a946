using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The text tables of every language, from the shipped Localizations file: a JSON object whose
/// keys are language codes (EN, RU, ...) and whose values are arrays of {"Key", "Value"} pairs.
/// LocalizationsDictionary gives each language's array as JSON text, as Localization reads it.
/// </summary>
public class LocalizationsProvider : ISceneLoadAffecter
{
    private const string LocalizationsFile = "Localizations";

    private Dictionary<string, string> localizationsDictionary;

    public bool IsReady
    {
        get { return localizationsDictionary != null; }
    }

    public Dictionary<string, string> LocalizationsDictionary
    {
        get
        {
            if (localizationsDictionary == null)
            {
                localizationsDictionary = Load();
            }
            return localizationsDictionary;
        }
    }

    private static Dictionary<string, string> Load()
    {
        var result = new Dictionary<string, string>();
        string json;
        // No file gives no languages: Localization then shows the keys themselves.
        if (!NSSingleton<ResourcesFilesManager>.I.GetFile(LocalizationsFile, out json, true) || string.IsNullOrEmpty(json))
        {
            Debug.Log("No localizations file");
            return result;
        }
        JsonData languages = JsonMapper.ToObject(json);
        foreach (string code in languages.Keys)
        {
            result[code] = languages[code].ToJson();
        }
        return result;
    }
}

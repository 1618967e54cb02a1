using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Game strings by sheet and key, from data/language.json; a missing string shows its key.
/// </summary>
public static class Language
{
    private static Dictionary<string, Dictionary<string, string>> sheets;

    public static string Get(string key, string sheet)
    {
        if (sheets == null)
        {
            sheets = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(Path.Combine(Application.dataPath, "language.json")));
        }
        Dictionary<string, string> strings;
        string text;
        return sheets.TryGetValue(sheet, out strings) && strings.TryGetValue(key, out text) ? text : key;
    }
}

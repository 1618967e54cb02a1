using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The save file holds a version number and one string per key. A handler registered after the
/// save was loaded gets its string at once; one registered before gets it from Load.
/// </summary>
public class SaveGameSystem
{
    public const int CURRENT_VERSION = 46;

    private class SaveFile
    {
        public int Version;
        public Dictionary<string, string> Data = new Dictionary<string, string>();
    }

    private static SaveGameSystem instance;
    public static SaveGameSystem Instance { get { return instance ?? (instance = new SaveGameSystem()); } }

    private Dictionary<string, ISaveGameDataHandler> handlers = new Dictionary<string, ISaveGameDataHandler>();
    private SaveFile saveFile;

    public bool IsSaveEnabled { get; set; } = true;

    private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "save.json"); } }

    public void RegisterSaveGameData(string key, ISaveGameDataHandler handler)
    {
        handlers[key] = handler;
        if (saveFile != null)
        {
            HandOn(key, handler);
        }
    }

    public void Load()
    {
        saveFile = File.Exists(FilePath) ? JsonConvert.DeserializeObject<SaveFile>(File.ReadAllText(FilePath)) : new SaveFile { Version = CURRENT_VERSION };
        foreach (var pair in new Dictionary<string, ISaveGameDataHandler>(handlers))
        {
            HandOn(pair.Key, pair.Value);
        }
    }

    private void HandOn(string key, ISaveGameDataHandler handler)
    {
        string data;
        if (saveFile.Data.TryGetValue(key, out data))
        {
            handler.LoadSaveGameData(saveFile.Version, data);
        }
    }

    /// <summary>
    /// Writes every registered handler's data; keys of handlers not registered in this run keep
    /// their loaded strings.
    /// </summary>
    public void Save()
    {
        if (!IsSaveEnabled)
        {
            return;
        }
        SaveFile file = new SaveFile { Version = CURRENT_VERSION, Data = saveFile != null ? saveFile.Data : new Dictionary<string, string>() };
        foreach (var pair in handlers)
        {
            file.Data[pair.Key] = pair.Value.GetSaveGameData();
        }
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(file, Formatting.Indented));
    }

    public void ClearSaveData()
    {
        File.Delete(FilePath);
        saveFile = new SaveFile { Version = CURRENT_VERSION };
    }
}

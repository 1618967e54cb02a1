/*
 * Drives the game for the tests: Start builds a scene in a save folder, Do feeds it host commands
 * one at a time, and Get, Text and Shown read objects back by path. Every Start resets statics:
 * the log, the logger, network reachability, the account id and the access token. Parallel runs
 * are switched off because all tests share these statics. Restart and NewMonth reuse one folder,
 * so a second game reads what the first one saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, in a save folder of its own, and sends the host's commands.
public static class Game
{
    public static readonly List<string> Log = new List<string>();

    public static string Start(string folder = null, Action beforeStart = null)
    {
        // Makes a fresh folder on each call unless one is given, so tests never see each other's
        // saves.
        folder = folder ?? Path.Combine(Path.GetTempPath(), "bingo-tests", Guid.NewGuid().ToString("N"));
        Log.Clear();
        UnityEngine.Debug.logger = Log.Add;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameAgent.Instance.accountId = null;
        AccessToken.CurrentAccessToken = null;
        // beforeStart runs after Build and before Start, so it can change loaded data before the
        // game uses it.
        Scene.Build(folder);
        if (beforeStart != null)
        {
            beforeStart();
        }
        Scene.Start();
        return folder;
    }

    public static void Restart(string folder)
    {
        // Components get the quit message, as on a real exit, before the scene is rebuilt from the
        // same folder.
        MonoBehaviour.BroadcastAll("OnApplicationQuit");
        Start(folder);
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Commands split on single spaces, so no argument can contain a space; each command is
            // followed by one frame with a zero time step.
            Program.Run(command.Split(' '));
            MonoBehaviour.RunFrame(0f);
        }
    }

    // A new month as the README starts one: the MONTHLY event's id changes and the events are read again.
    public static void NewMonth(string folder)
    {
        string events = Path.Combine(folder, "server_events.json");
        // Replaces every occurrence of that text anywhere in the file, not only the event id.
        File.WriteAllText(events, File.ReadAllText(events).Replace("monthly-1", "monthly-2"));
        Do("events");
    }

    public static T Get<T>(string path) where T : class
    {
        return Program.Find(path).GetComponent<T>();
    }

    public static string Text(string path)
    {
        return Get<tk2dTextMesh>(path).text;
    }

    public static bool Shown(string path)
    {
        return Program.Find(path).activeInHierarchy;
    }

    public static MonthlySkillManager Skills { get { return MonoSingleton<MonthlySkillManager>.Instance; } }
    public static MonthlyLevelManager Levels { get { return MonoSingleton<MonthlyLevelManager>.Instance; } }

    public static void WriteSave(string folder, int version, string key, string data, string key2 = null, string data2 = null)
    {
        // Produces save.json as {"Version": version, "Data": {key: data}}, with key2 added to Data
        // when it is given.
        var save = new Dictionary<string, object> { { "Version", version }, { "Data", new Dictionary<string, string> { { key, data } } } };
        if (key2 != null)
        {
            ((Dictionary<string, string>)save["Data"])[key2] = data2;
        }
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "save.json"), Newtonsoft.Json.JsonConvert.SerializeObject(save));
    }
}

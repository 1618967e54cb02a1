// Stand-in for the game's server: it serves the event list (server_events.json, copied beside the
// save on first use so it can be edited there) and keeps the accounts in accounts.json beside the
// save, so a second run sees the first run's accounts. It answers nothing (null) while Application
// says the network is unreachable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class ServerAccount
{
    public string userId;
    public string username;
    public string gameServiceId;
    public string facebookId;
}

public static class GameServer
{
    static bool IsReachable { get { return Application.internetReachability != NetworkReachability.NotReachable; } }
    static string EventsPath { get { return Path.Combine(Application.persistentDataPath, "server_events.json"); } }
    static string AccountsPath { get { return Path.Combine(Application.persistentDataPath, "accounts.json"); } }

    public static string GetEvents()
    {
        if (!IsReachable)
        {
            return null;
        }
        if (!File.Exists(EventsPath))
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.Copy(Path.Combine(Application.dataPath, "server_events.json"), EventsPath);
        }
        return File.ReadAllText(EventsPath);
    }

    static List<ServerAccount> ReadAccounts()
    {
        return File.Exists(AccountsPath) ? JsonConvert.DeserializeObject<List<ServerAccount>>(File.ReadAllText(AccountsPath)) : new List<ServerAccount>();
    }

    // The account that holds this game-service or Facebook id, or null.
    public static ServerAccount FindAccount(string gameServiceId, string facebookId)
    {
        return IsReachable ? ReadAccounts().FirstOrDefault(a => (gameServiceId != null && a.gameServiceId == gameServiceId) || (facebookId != null && a.facebookId == facebookId)) : null;
    }

    public static ServerAccount GetAccount(string userId)
    {
        return IsReachable ? ReadAccounts().FirstOrDefault(a => a.userId == userId) : null;
    }

    public static ServerAccount CreateAccount(string gameServiceId, string facebookId)
    {
        if (!IsReachable)
        {
            return null;
        }
        var accounts = ReadAccounts();
        var account = new ServerAccount { userId = Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant(), username = "player" + (accounts.Count + 1), gameServiceId = gameServiceId, facebookId = facebookId };
        accounts.Add(account);
        WriteAccounts(accounts);
        return account;
    }

    public static ServerAccount UpdateAccount(ServerAccount account)
    {
        if (!IsReachable)
        {
            return null;
        }
        var accounts = ReadAccounts();
        accounts.RemoveAll(a => a.userId == account.userId);
        accounts.Add(account);
        WriteAccounts(accounts);
        return account;
    }

    static void WriteAccounts(List<ServerAccount> accounts)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(AccountsPath, JsonConvert.SerializeObject(accounts, Formatting.Indented));
    }
}

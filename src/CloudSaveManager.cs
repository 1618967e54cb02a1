/*
 * Signs the player in to a server account, links a second sign-in id to it, or signs out. Each
 * request calls its callback at once with a CloudResult. The account field is the shared state,
 * and after construction SetAccount is its only writer, which keeps the stored user id in step
 * with it. Login, Link and Logout first check reachability and return NO_INTERNET without touching
 * anything.
 */
using Facebook.Unity;
using System;
using UnityEngine;

/// <summary>
/// The player's account on the game server, signed in with the device game service or Facebook.
/// The signed-in account's user id is kept in PlayerPrefs, which clearing the save before an
/// account switch's restart does not reach, and the account is read back from the server.
/// </summary>
public class CloudSaveManager
{
    /// <summary>
    /// PlayerPrefs key for the signed-in user id; an empty string means nobody is signed in.
    /// </summary>
    private const string USER_ID_KEY = "CloudUserId";

    public enum CloudResult
    {
        SUCCESS,
        REQUIRE_RESTART,
        NO_INTERNET,
        ACCOUNT_ALREADY_LINKED,
        FAILED
    }

    private static CloudSaveManager instance;
    public static CloudSaveManager Instance { get { return instance ?? (instance = new CloudSaveManager()); } }

    private ServerAccount account;

    private CloudSaveManager()
    {
        string userId = PlayerPrefs.GetString(USER_ID_KEY);
        // An empty stored id leaves the manager signed out without asking the server.
        account = userId != string.Empty ? GameServer.GetAccount(userId) : null;
    }

    private void SetAccount(ServerAccount value)
    {
        account = value;
        // Clearing the account writes an empty id, so the next start also begins signed out.
        PlayerPrefs.SetString(USER_ID_KEY, value != null ? value.userId : string.Empty);
    }

    public bool IsCloudSaveEnabled { get; set; }
    public bool IsUserLoggedIn { get { return account != null; } }
    public string UserId { get { return IsUserLoggedIn ? account.userId : string.Empty; } }
    public string Username { get { return IsUserLoggedIn ? account.username : string.Empty; } }
    public bool IsUserGameServiceLinked { get { return IsUserLoggedIn && !string.IsNullOrEmpty(account.gameServiceId); } }
    public string UserGameServiceId { get { return IsUserGameServiceLinked ? account.gameServiceId : string.Empty; } }
    public bool IsUserFacebookLinked { get { return IsUserLoggedIn && !string.IsNullOrEmpty(account.facebookId); } }

    /// <summary>
    /// Both id properties give null when their service is not signed in, and Login and Link treat
    /// null as no id.
    /// </summary>
    private static string FacebookId { get { return FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : null; } }
    private static string GameServiceId { get { return GameAgent.Instance.isLogined() ? GameAgent.Instance.getAccountId() : null; } }

    public void LoginWithGameService(Action<CloudResult> callback)
    {
        callback(Login(GameServiceId, null));
    }

    public void LoginWithFacebook(Action<CloudResult> callback)
    {
        callback(Login(null, FacebookId));
    }

    public void LinkWithGameService(Action<CloudResult> callback)
    {
        callback(Link(GameServiceId, null));
    }

    public void LinkWithFacebook(Action<CloudResult> callback)
    {
        callback(Link(null, FacebookId));
    }

    public void Logout(Action<CloudResult> callback)
    {
        if (!NetworkUtils.IsConnectionReachable())
        {
            callback(CloudResult.NO_INTERNET);
            return;
        }
        SetAccount(null);
        callback(CloudResult.SUCCESS);
    }

    /// <summary>
    /// An id that an account holds already signs in to that account, whose progress needs a
    /// restart; a new id makes a new account.
    /// </summary>
    private CloudResult Login(string gameServiceId, string facebookId)
    {
        if (!NetworkUtils.IsConnectionReachable())
        {
            return CloudResult.NO_INTERNET;
        }
        if (gameServiceId == null && facebookId == null)
        {
            return CloudResult.FAILED;
        }
        // The found account, or null, is stored before the check, so a miss clears the stored id
        // until CreateAccount's result replaces it.
        SetAccount(GameServer.FindAccount(gameServiceId, facebookId));
        if (account != null)
        {
            return CloudResult.REQUIRE_RESTART;
        }
        SetAccount(GameServer.CreateAccount(gameServiceId, facebookId));
        return CloudResult.SUCCESS;
    }

    private CloudResult Link(string gameServiceId, string facebookId)
    {
        if (!NetworkUtils.IsConnectionReachable())
        {
            return CloudResult.NO_INTERNET;
        }
        // Linking needs a signed-in account to attach the id to.
        if (!IsUserLoggedIn || (gameServiceId == null && facebookId == null))
        {
            return CloudResult.FAILED;
        }
        ServerAccount holder = GameServer.FindAccount(gameServiceId, facebookId);
        // Finding the id on this same account is not a conflict, so linking an id twice still
        // returns SUCCESS.
        if (holder != null && holder.userId != account.userId)
        {
            return CloudResult.ACCOUNT_ALREADY_LINKED;
        }
        // The service passed as null keeps its current id, so only the requested link changes.
        account.gameServiceId = gameServiceId ?? account.gameServiceId;
        account.facebookId = facebookId ?? account.facebookId;
        GameServer.UpdateAccount(account);
        return CloudResult.SUCCESS;
    }
}

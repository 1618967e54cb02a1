// Stand-ins for the outside services the settings dialog signs in with: the device's game service
// (GameAgent), Facebook.Unity's login, UnityEngine.UI.Text and the clipboard plug-in (UniPasteBoard).
// Each holds only what the host sets: there is no device, no Facebook and no clipboard here.
using UnityEngine;

public class GameAgent
{
    public static readonly GameAgent Instance = new GameAgent();
    public string accountId;

    public bool isLogined()
    {
        return accountId != null;
    }

    public string getAccountId()
    {
        return accountId ?? string.Empty;
    }
}

public static class UniPasteBoard
{
    static string clipboard = string.Empty;

    public static void SetClipBoardString(string text)
    {
        clipboard = text;
    }

    public static string GetClipBoardString()
    {
        return clipboard;
    }
}

namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken;
        public string UserId;
    }

    public static class FB
    {
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}

/*
 * Formats a message with string.Format, then logs it through Unity as a normal message or a
 * warning.
 */
using UnityEngine;

public static class DebugEx
{
    public static void EditorLogFormat(string format, params object[] args)
    {
        Debug.Log(string.Format(format, args));
    }

    public static void EditorLogWarningFormat(string format, params object[] args)
    {
        Debug.LogWarning(string.Format(format, args));
    }
}

using UnityEngine;

/// <summary>
/// The analytics SDK is not part of this build: design events are written to the log.
/// </summary>
public static class AnalyticsManager
{
    public static void SendDesignEvent(string eventName, float value)
    {
        Debug.Log(string.Format("Analytics: {0} {1}", eventName, value));
    }
}

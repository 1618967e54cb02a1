/*
 * True unless Unity reports that the internet cannot be reached at all.
 */
using UnityEngine;

public static class NetworkUtils
{
    public static bool IsConnectionReachable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}

/*
 * Lazily created singleton that returns Unity's application version with "v" in front.
 */
using UnityEngine;

public class GameVersion
{
    private static GameVersion instance;
    public static GameVersion Instance { get { return instance ?? (instance = new GameVersion()); } }

    public string GetVersionString()
    {
        return "v" + Application.version;
    }
}

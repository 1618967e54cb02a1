using System.Collections.Generic;

/// <summary>
/// Remembers which event skins were last seen for sale, so the price still shows offline.
/// </summary>
public class CustomCreatureManager : MonoSingleton<CustomCreatureManager>
{
    public class SkinCache
    {
        public bool isNotForSale;
    }

    public Dictionary<string, SkinCache> SkinCacheDict { get; private set; } = new Dictionary<string, SkinCache>();

    public void AddForSaleSkinCache(string eventCode)
    {
        SkinCacheDict[eventCode] = new SkinCache { isNotForSale = false };
    }
}

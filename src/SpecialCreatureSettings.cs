/*
 * An asset holding a special creature's fixed stats, text keys and skins, which
 * SpecialCreatureSlot returns unchanged as final values.
 */
using UnityEngine;

public class SpecialCreatureSettings : ScriptableObject
{
    public string nameKey;
    public string descriptionKey;
    public bool isPremium;
    public float spawnInterval;
    public float criticalChance;
    public float criticalDamageMultiplier;
    public float dodgeChance;
    public float speed;
    public string extraInfo;
    public CreatureSkinData[] skinDataList = new CreatureSkinData[0];
}

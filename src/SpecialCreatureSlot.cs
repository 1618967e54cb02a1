/*
 * A special creature slot whose stats come straight from its settings asset, except damage, which
 * the formula code derives from the slot's level. It keeps the unlocked and selected skin names as
 * plain strings and tells listeners when the selection changes.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A creature with a setting of its own and skins to choose from.
/// </summary>
public class SpecialCreatureSlot : CreatureSlot
{
    public event Action<CreatureSlot> OnCreatureChanged;

    public SpecialCreatureSettings BaseSetting;
    public List<string> UnlockedSkins = new List<string>();
    public string SelectedSkin;

    public bool IsPremium { get { return BaseSetting.isPremium; } }
    public string CreatureName { get { return Language.Get(BaseSetting.nameKey, "Creature"); } }
    public string CreatureDescription { get { return Language.Get(BaseSetting.descriptionKey, "Creature"); } }
    public BigNumber FinalDamage { get { return FormulaCalculations.CalculatePlayerCreatureDamage(this, Level); } }
    public float FinalSpawnInterval { get { return BaseSetting.spawnInterval; } }
    public float FinalCriticalChance { get { return BaseSetting.criticalChance; } }
    public float FinalCriticalDamageMultiplier { get { return BaseSetting.criticalDamageMultiplier; } }
    public float FinalDodgeChance { get { return BaseSetting.dodgeChance; } }
    public float FinalSpeed { get { return BaseSetting.speed; } }
    public string ExtraInfo1 { get { return BaseSetting.extraInfo; } }

    public tk2dSpriteData CreatureThumbnailSprite
    {
        // SelectedSkin must match the name of a skin in the settings' list, since a miss makes
        // Array.Find return null before thumbnail is read.
        get { return Array.Find(BaseSetting.skinDataList, skin => skin.name == SelectedSkin).thumbnail; }
    }

    public void SelectSkin(string skinName)
    {
        SelectedSkin = skinName;
        // The event fires even when the same skin is selected again.
        if (OnCreatureChanged != null)
        {
            OnCreatureChanged(this);
        }
    }
}

/*
 * Balance formulas for monthly experience and for creature upgrade cost and damage.
 */
using System;

public static class FormulaCalculations
{
    public static int CalculateMonthlyExpRequired(int level)
    {
        // Grows linearly with level: level 3 needs 300 experience.
        return 100 * level;
    }

    public static BigNumber CalculateCreatureUpgradeCost(CreatureSlot slot, int level)
    {
        // Cost grows 7% per level and is rounded. A base cost of 10 at level 10 gives 10 × 1.967 ≈
        // 19.67, which rounds to 20.
        return new BigNumber(Math.Round(slot.baseCost * Math.Pow(1.07, level)));
    }

    /// <summary>
    /// Damage grows with level and with the creature damage bonus of the global stats.
    /// </summary>
    public static BigNumber CalculatePlayerCreatureDamage(CreatureSlot slot, int level)
    {
        // Dividing by 100.0 keeps the integer percent from truncating. Base damage 5 at level 4
        // with a 25% bonus gives 5 × 4 × 1.25 = 25.
        return new BigNumber(slot.baseDamage * level * (1 + MonoSingleton<GlobalStatSystem>.Instance.GetStat(Stat.Type.CreatureDamagePercent) / 100.0));
    }

    public static BigNumber CalculatePlayerCreatureDamageDifference(CreatureSlot slot, int fromLevel, int toLevel)
    {
        return CalculatePlayerCreatureDamage(slot, toLevel) - CalculatePlayerCreatureDamage(slot, fromLevel);
    }

    public static float GetStatAllPlayerCreatureBonusFromAutoDamage()
    {
        return MonoSingleton<GlobalStatSystem>.Instance.GetStat(Stat.Type.AllPlayerCreatureBonusFromAutoDamage);
    }
}

public static class UpgradeSystem
{
    /// <summary>
    /// Buys up to levels levels for every unlocked creature together, each level at slot 0's cost
    /// and while the gold covers it, then has the creature stats recalculated.
    /// </summary>
    public static void UpdatePlayerCreatures(int levels)
    {
        CreatureSlot[] slots = PlayerCreatureSystem.Instance.CreatureSlots;
        for (int i = 0; i < levels; i++)
        {
            BigNumber cost = FormulaCalculations.CalculateCreatureUpgradeCost(slots[0], slots[0].Level);
            if (PlayerSystem.Instance.Gold < cost)
            {
                break;
            }
            PlayerSystem.Instance.AddGold(-cost.Value);
            PlayerSystem.Instance.AddDisplayedGold(-cost.Value);
            foreach (CreatureSlot slot in slots)
            {
                if (!slot.IsLocked)
                {
                    slot.Level++;
                }
            }
        }
        PlayerCreatureSystem.Instance.RecalculateStats();
    }
}

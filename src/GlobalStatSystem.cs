using System.Collections.Generic;

/// <summary>
/// Totals of every stat the game's systems add, by type. A change has the creature stats
/// recalculated, since creature damage and the queen bonus read them.
/// </summary>
public class GlobalStatSystem : MonoSingleton<GlobalStatSystem>
{
    private Dictionary<Stat.Type, int> totals = new Dictionary<Stat.Type, int>();

    public void AddStat(Stat stat)
    {
        totals[stat.type] = GetStat(stat.type) + stat.amount;
        PlayerCreatureSystem.Instance.RecalculateStats();
    }

    public void RemoveStat(Stat stat)
    {
        totals[stat.type] = GetStat(stat.type) - stat.amount;
        PlayerCreatureSystem.Instance.RecalculateStats();
    }

    public int GetStat(Stat.Type type)
    {
        int total;
        return totals.TryGetValue(type, out total) ? total : 0;
    }
}

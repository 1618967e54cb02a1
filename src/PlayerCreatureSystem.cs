using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's creatures, from data/creatures.json: the plain ones, then the special one.
/// </summary>
public class PlayerCreatureSystem
{
    private static PlayerCreatureSystem instance;
    public static PlayerCreatureSystem Instance { get { return instance ?? (instance = new PlayerCreatureSystem()); } }

    public Action<CreatureSlot> OnCreatureSlotStatsRecalculated;
    public Action OnAverageStatsRecalculated;

    public CreatureSlot[] CreatureSlots { get; private set; }

    private PlayerCreatureSystem()
    {
        JObject data = JObject.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "creatures.json")));
        CreatureSlots = data["creatures"].ToObject<CreatureSlot[]>().Concat(new[] { data["special"].ToObject<SpecialCreatureSlot>() }).ToArray();
    }

    public BigNumber AverageDamage
    {
        get
        {
            CreatureSlot[] unlocked = CreatureSlots.Where(slot => !slot.IsLocked).ToArray();
            BigNumber total = BigNumber.ZERO;
            foreach (CreatureSlot slot in unlocked)
            {
                total += FormulaCalculations.CalculatePlayerCreatureDamage(slot, slot.Level);
            }
            return total / unlocked.Length;
        }
    }

    public void RecalculateStats()
    {
        foreach (CreatureSlot slot in CreatureSlots)
        {
            if (OnCreatureSlotStatsRecalculated != null)
            {
                OnCreatureSlotStatsRecalculated(slot);
            }
        }
        if (OnAverageStatsRecalculated != null)
        {
            OnAverageStatsRecalculated();
        }
    }
}

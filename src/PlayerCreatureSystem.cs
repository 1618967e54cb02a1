/*
 * Builds the creature slots from the JSON file once and keeps their levels and the chosen skin in
 * the save under the key Creatures. Damage is not stored but computed on demand through
 * FormulaCalculations. RecalculateStats does no math itself: it raises both events so listeners
 * refresh after a load or after GlobalStatSystem changes a stat.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's creatures, from data/creatures.json: the plain ones, then the special one. Their
/// levels and the special one's selected skin are saved.
/// </summary>
public class PlayerCreatureSystem : ISaveGameDataHandler
{
    private class SaveData
    {
        public int[] Levels;
        public string SelectedSkin;
    }

    private static PlayerCreatureSystem instance;
    public static PlayerCreatureSystem Instance { get { return instance ?? (instance = new PlayerCreatureSystem()); } }

    public Action<CreatureSlot> OnCreatureSlotStatsRecalculated;
    public Action OnAverageStatsRecalculated;

    public CreatureSlot[] CreatureSlots { get; private set; }

    private PlayerCreatureSystem()
    {
        JObject data = JObject.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "creatures.json")));
        // The special slot is appended after the plain ones, so it is the last slot, and saved
        // levels line up in this order.
        CreatureSlots = data["creatures"].ToObject<CreatureSlot[]>().Concat(new[] { data["special"].ToObject<SpecialCreatureSlot>() }).ToArray();
        SaveGameSystem.Instance.RegisterSaveGameData("Creatures", this);
    }

    private SpecialCreatureSlot SpecialSlot { get { return CreatureSlots.OfType<SpecialCreatureSlot>().First(); } }

    public BigNumber AverageDamage
    {
        get
        {
            // Only unlocked slots count, each at its current level, and their sum is divided by
            // how many there are.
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
            // The per-slot event fires once for each slot, locked ones included, before the
            // average event fires once.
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

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(new SaveData { Levels = CreatureSlots.Select(slot => slot.Level).ToArray(), SelectedSkin = SpecialSlot.SelectedSkin });
    }

    public void LoadSaveGameData(int versionNumber, string data)
    {
        SaveData saveData = JsonConvert.DeserializeObject<SaveData>(data);
        for (int i = 0; i < CreatureSlots.Length; i++)
        {
            // Levels are applied by index, so the saved array needs at least one entry per slot,
            // in slot order.
            CreatureSlots[i].Level = saveData.Levels[i];
        }
        SpecialSlot.SelectSkin(saveData.SelectedSkin);
        // Raises the events so the screens show the loaded levels.
        RecalculateStats();
    }
}

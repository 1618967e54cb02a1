/*
 * Tests the monthly skill bingo card through the Game test harness: unlocks in the order of
 * IndexDropSet, stat totals, row and column boosts, the final skill, chest rewards, and how state
 * survives saves, restarts and old save versions. Game.Start returns the save folder that
 * Game.Restart and Game.NewMonth later reload from. The Unlock helper adds points before spending
 * them, so each ActivateNextSkill call has one to use. Totals snapshots every stat so that state
 * before and after a restart can be compared in full.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MonthlySkillTests
{
    static Dictionary<Stat.Type, int> Totals()
    {
        // Enumerates every Stat.Type value, so a stat at zero is still compared and a stat lost or
        // gained across a restart makes the dictionaries unequal.
        return Enum.GetValues(typeof(Stat.Type)).Cast<Stat.Type>().ToDictionary(t => t, t => Game.Skills.GetDictionaryAmount(t));
    }

    static void Unlock(int count)
    {
        // All points are granted first because each ActivateNextSkill call spends one; the first
        // test later expects SkillPoints back at 0 once all six are spent.
        Game.Skills.AddSkillPoints(count);
        for (int i = 0; i < count; i++)
        {
            Game.Skills.ActivateNextSkill();
        }
    }

    [Fact]
    public void UnlocksFollowTheDropSetAddStatsAndReplayAfterARestart()
    {
        string folder = Game.Start();
        Assert.Equal(100, Game.Skills.MonthlyBingoCard.ItemCount);
        Assert.Equal("Default Gene", Game.Skills.MonthlyBingoCard.GetItem(50).Name);
        // The first six drop-set indices predict the activation order, so the loop checks that the
        // Nth activation returns exactly the Nth index.
        int[] order = Game.Skills.IndexDropSet.Take(6).ToArray();
        Game.Skills.AddSkillPoints(6);
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(order[i], Game.Skills.ActivateNextSkill().ItemIndex);
        }
        // Expected totals sum the stats of every activated skill by type, e.g. two active skills
        // granting 3 of one stat give 6; both the skill dictionary and GlobalStatSystem must
        // agree.
        var expected = Game.Skills.MonthlyBingoCard.Items.Where(s => s.IsActivated).SelectMany(s => s.SkillStats).GroupBy(s => s.type).ToDictionary(g => g.Key, g => g.Sum(s => s.amount));
        foreach (var pair in expected)
        {
            Assert.Equal(pair.Value, Game.Skills.GetDictionaryAmount(pair.Key));
            Assert.Equal(pair.Value, MonoSingleton<GlobalStatSystem>.Instance.GetStat(pair.Key));
        }
        var totals = Totals();
        // Saving before the restart is what gives the reload something to read.
        MonoSingleton<GameManager>.Instance.SaveGame(true);

        Game.Restart(folder);
        Assert.Equal(order, Game.Skills.IndexDropSet.Take(6).ToArray());
        // Items are compared in card order against the sorted indices, so the activated set must
        // match regardless of unlock order.
        Assert.Equal(order.OrderBy(i => i), Game.Skills.MonthlyBingoCard.Items.Where(s => s.IsActivated).Select(s => s.ItemIndex));
        Assert.Equal(totals, Totals());
        Assert.Equal(0, Game.Skills.SkillPoints);
    }

    [Fact]
    public void TheGuaranteedLineCompletesWithinFiftyUnlocks()
    {
        Game.Start();
        // Each of five months resets the card and unlocks 50, and every month must yield a chest
        // and at least one completed line.
        for (int month = 0; month < 5; month++)
        {
            Game.Skills.ResetMonthlySkills();
            Unlock(50);
            Assert.True(Game.Skills.ChestsAvailable > 0);
            Assert.Contains(Game.Skills.MonthlyBingoCard.GetAllBingoLines(), line => line.IsCompleted);
        }
    }

    [Fact]
    public void BoostsDoubleTheNormalSkillsOfTheirRowAndColumn()
    {
        Game.Start();
        Unlock(100);
        var card = Game.Skills.MonthlyBingoCard;
        var expected = new Dictionary<Stat.Type, int>();
        foreach (var skill in card.Items.Where(s => s.SkillType == MonthlySkillSettings.SkillType.Normal))
        {
            // A skill's boost count is the BoostHorizontal items in its row plus the BoostVertical
            // items in its column.
            int boosts = card.GetBingoLine(BingoCard.LineAxis.Horizontal, skill).LineItems.Count(s => s.ActivateAction == MonthlySkillSettings.SpecialAction.BoostHorizontal)
                + card.GetBingoLine(BingoCard.LineAxis.Vertical, skill).LineItems.Count(s => s.ActivateAction == MonthlySkillSettings.SpecialAction.BoostVertical);
            // The skill's base settings are found by matching its icon among the monthly settings
            // and the default one.
            MonthlySkillSettings settings = Game.Skills.monthlySkillSettingsList.Concat(new[] { Game.Skills.defaultSkillSetting }).First(x => x.icon == skill.Icon);
            for (int i = 0; i < settings.stats.Length; i++)
            {
                // Each boost doubles the base amount via a left shift, e.g. base 3 with two boosts
                // gives 3 << 2 = 12.
                Assert.Equal(settings.stats[i].amount << boosts, skill.SkillStats[i].amount);
                expected[settings.stats[i].type] = (expected.ContainsKey(settings.stats[i].type) ? expected[settings.stats[i].type] : 0) + (settings.stats[i].amount << boosts);
            }
        }
        Assert.Contains(card.Items, s => s.SkillStats.Length > 0 && s.SkillStats[0].amount > 5);
        foreach (var pair in expected)
        {
            Assert.Equal(pair.Value, Game.Skills.GetDictionaryAmount(pair.Key));
        }
        Assert.Equal(22, (int)Game.Skills.ChestsAvailable);
    }

    [Fact]
    public void UnlocksAfterTheCardUpgradeTheFinalSkill()
    {
        Game.Start();
        Unlock(100);
        // A full card alone grants no AllDamagePercent; only the unlocks after it do.
        Assert.Equal(0, Game.Skills.GetDictionaryAmount(Stat.Type.AllDamagePercent));
        Unlock(1);
        // Each extra unlock raises the final skill one level at 10 AllDamagePercent per level:
        // level 1 gives 10, level 2 gives 20, read the second time from GlobalStatSystem.
        Assert.Equal(1, Game.Skills.FinalSkill.UpgradeLevel);
        Assert.Equal(10, Game.Skills.GetDictionaryAmount(Stat.Type.AllDamagePercent));
        Unlock(1);
        Assert.Equal(2, Game.Skills.FinalSkill.UpgradeLevel);
        Assert.Equal(20, MonoSingleton<GlobalStatSystem>.Instance.GetStat(Stat.Type.AllDamagePercent));
    }

    [Fact]
    public void ChestsHandOutTheShuffledSetInTurn()
    {
        string folder = Game.Start();
        Unlock(100);
        var rewards = Enumerable.Range(0, 16).Select(i => Game.Skills.OpenChest()).ToArray();
        // The first eight chests hold 3 Gem, 3 GoldByMonster and 2 Relic, and the next eight
        // repeat the same sequence, so the set is cycled rather than redrawn.
        Assert.Equal(new[] { 3, 3, 2 }, new[] { RewardItemData.RewardType.Gem, RewardItemData.RewardType.GoldByMonster, RewardItemData.RewardType.Relic }.Select(t => rewards.Take(8).Count(r => r.type == t)));
        Assert.Equal(rewards.Take(8), rewards.Skip(8));
        // 22 chests from the full card less the 16 opened leave 6.
        Assert.Equal(6, (int)Game.Skills.ChestsAvailable);

        var relic = new RewardItemData { type = RewardItemData.RewardType.Relic, amount = 7 };
        // A second reward set holding one relic replaces the others and becomes current, so after
        // a new month the next chest must return that very instance.
        Game.Skills.chestRewardDataSets = new[] { Game.Skills.chestRewardDataSets[0], new MonthlyEventChestRewardDataSet { rewardDataList = new[] { new MonthlyEventChestRewardDataSet.RewardEntry { rewardData = relic, count = 1 } } } };
        Game.Skills.currentChestRewardDataSetIndex = 1;
        Game.NewMonth(folder);
        Unlock(100);
        Assert.Same(relic, Game.Skills.OpenChest());
    }

    [Theory]
    [InlineData(45, 20)]
    [InlineData(46, 0)]
    public void SavesUpToVersion45GetTheirChestsRebuiltFromTheCompletedLines(int version, int chests)
    {
        // A fresh GUID folder per case keeps the two inline cases from sharing a save.
        string folder = Path.Combine(Path.GetTempPath(), "bingo-tests", Guid.NewGuid().ToString("N"));
        // The save has a full card, no chests and two opened; version 45 expects 20 chests,
        // matching the 22 of a full card less the two opened, while version 46 keeps 0.
        Game.WriteSave(folder, version, "MonthlySkill", "{\"EventId\":\"monthly-1\",\"Points\":0,\"Seed\":777,\"Activated\":100,\"Chest\":0,\"ChestOpened\":2,\"ChestSetIndex\":0}");
        Game.Start(folder);
        Assert.Equal(chests, (int)Game.Skills.ChestsAvailable);
        Assert.Equal(100, Game.Skills.MonthlyBingoCard.Items.Count(s => s.IsActivated));
    }
}

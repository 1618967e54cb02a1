/*
 * Runs the monthly event's 10 by 10 bingo card of skills, the final upgrade skill beyond it, skill
 * points and line chests. CheckEvent reads the server event data, resets state when the event id
 * changes, and builds the card once per event. InitBingoCard fills the cells, GenerateDropSet
 * fixes a seeded activation order, and earlier activations are replayed. Skill points come from
 * MonthlyLevelManager via AddSkillPoints; ActivateNextSkill spends them on the next cell in that
 * order, or on the upgrade skill once every cell is active. Active stats go to GlobalStatSystem
 * and a per-type tally. The save keeps only seed and counts, since the card is rebuilt from those.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MonthlySkillManager : MonoSingleton<MonthlySkillManager>, ISaveGameDataHandler
{
    /// <summary>
    /// Stats stay at zero until Activate; boosts received earlier only raise boostLevel and take
    /// effect when the skill is activated.
    /// </summary>
    public class MonthlySkill : BingoCard.IBingoItem
    {
        protected int index;
        protected int boostLevel;
        protected MonthlySkillSettings settings;
        protected bool activated;
        protected Stat[] skillStats;
        
        public MonthlySkill(int index, MonthlySkillSettings settings)
        {
            this.index = index;
            this.settings = settings;
            skillStats = new Stat[settings.stats.Length];
            for (int i = 0; i < settings.stats.Length; i++)
            {
                skillStats[i] = new Stat(settings.stats[i].type, 0);
            }
        }

        public virtual Stat[] SkillStats { get { return skillStats; } }
        public virtual MonthlySkillSettings.SkillType SkillType { get { return settings.type; } }
        public virtual MonthlySkillSettings.SpecialAction ActivateAction { get { return settings.onActivateAction; } }
        public virtual tk2dSpriteData Icon { get { return settings.icon; } }
        public virtual tk2dSpriteData InactiveIcon { get { return settings.inactiveIcon; } }
        public virtual MonthlySkillSettings.ColorType ColorType { get { return settings.colorType; } }
        public virtual string Name { get { return settings.Name; } }
        public virtual string Description
        {
            get
            {
                int statAmount = 0;
                if(settings.stats.Length > 0)
                {
                    statAmount = settings.stats[0].amount;
                    // With at least one stat, the format gets the first amount and a white colour
                    // code twice; without stats it gets only 0.
                    return string.Format(settings.DescriptionFormat, statAmount, Color.white.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode());
                }

                return string.Format(settings.DescriptionFormat, statAmount);
            }
        }

        public bool IsActivated { get { return activated; } }

        public virtual void Activate()
        {
            // Activate works only once, so OnCompleted fires once per skill.
            if (!activated)
            {
                activated = true;
                RecalculateStats();
                
                if (OnCompleted != null)
                {
                    OnCompleted(this);
                }
            }
        }

        public virtual void Boost()
        {
            ++boostLevel;
            RecalculateStats();
        }

        protected virtual void RecalculateStats()
        {
            if (activated)
            {
                for (int i = 0; i < settings.stats.Length; i++)
                {
                    // Each boost doubles the base amount, e.g. amount 5 with boostLevel 2 gives 5
                    // times 4, which is 20.
                    skillStats[i] = new Stat(settings.stats[i].type, settings.stats[i].amount * MathUtils.IntPow(2, (uint)boostLevel));
                }
            }
        }

        // IBingoItem
        public event Action<BingoCard.IBingoItem> OnCompleted;
        public virtual int ItemIndex { get { return index; } }
        public virtual bool IsCompleted { get { return activated; } }
    }

    /// <summary>
    /// The card's final skill, whose stats grow linearly with upgradeLevel instead of doubling with
    /// boosts.
    /// </summary>
    public class MonthlyUpgradeSkill : MonthlySkill
    {
        protected ObscuredInt upgradeLevel;

        public MonthlyUpgradeSkill(int index, MonthlySkillSettings settings) : base(index, settings)
        {
        }
        public int UpgradeLevel { get { return upgradeLevel; } }

        public void Upgrade()
        {
            ++upgradeLevel;
            RecalculateStats();
        }

        public void SetUpgradeLevel(int level)
        {
            upgradeLevel = level;
            RecalculateStats();
        }

        protected override void RecalculateStats()
        {
            if (activated)
            {
                for (int i = 0; i < settings.stats.Length; i++)
                {
                    // Amount times upgradeLevel, e.g. 3 per level at upgrade level 4 gives 12;
                    // boostLevel is ignored here.
                    skillStats[i] = new Stat(settings.stats[i].type, settings.stats[i].amount * upgradeLevel);
                }
            }
        }
    }

    public const int BINGO_WIDTH = 10;
    public const int BINGO_HEIGHT = 10;
    /// <summary>
    /// Upper bound of the drop positions GenerateDropSet picks for the guaranteed line and for the
    /// middle band of special cells.
    /// </summary>
    private const int GUARANTEED_BINGO_COUNT = 50;

    [Tooltip("All the MonthlySkillSettings in the game")]
    public MonthlySkillSettings[] monthlySkillSettingsList;

    [Tooltip("A fallback in case any error when looking for skill")]
    public MonthlySkillSettings defaultSkillSetting;

    public MonthlySkillSettings finalSkillSetting;
    public MonthlyEventChestRewardDataSet[] chestRewardDataSets;
    public int currentChestRewardDataSetIndex;

    public event Action OnSkillPointsUpdated;
    public event Action OnMonthlySkillsInit;

    private Dictionary<int, MonthlySkillSettings> monthlySkillSettingsDict = new Dictionary<int, MonthlySkillSettings>();
    private ObscuredInt activatedSkillsCount = 0;
    private Dictionary<Stat.Type, int> monthlyStatsAmountDict = new Dictionary<Stat.Type, int>();

    private BingoCard<MonthlySkill> monthlyBingoCard;
    private MonthlyUpgradeSkill finalSkill;

    private int[] indexDropSet;

    /// <summary>
    /// Seed of the shuffles in GenerateDropSet; it is saved so a reload rebuilds the same
    /// activation order and chest order.
    /// </summary>
    private int? dropSetSeed;

    private ObscuredInt skillPoints;
    /// <summary>
    /// Counts SkillPoints assignments; every third one re-randomizes the ObscuredInt crypto key.
    /// </summary>
    private int skillPointSetCount;

    private RewardItemData[] chestDropSet;
    private int openedChestsCount;

    /// <summary>
    /// Chest reward set chosen on the first GenerateDropSet of an event and saved, so later changes
    /// to currentChestRewardDataSetIndex do not alter a running event.
    /// </summary>
    private int? chestSetIndex;

    private bool isMonthlyEventDataInit;
    /// <summary>
    /// Set when FixChestsAvailable runs before the card exists, so InitBingoCard repeats the fix
    /// after building it.
    /// </summary>
    private bool isWaitingForChestFix;

    public BingoCard<MonthlySkill> MonthlyBingoCard { get { return monthlyBingoCard; } }
    public int TotalBingoItems { get { return BINGO_WIDTH * BINGO_HEIGHT; } }
    public int SkillPoints { get { return skillPoints; } private set { 
            skillPoints = value;
            ++skillPointSetCount;
            if(skillPointSetCount >= 3)
            {
                skillPoints.RandomizeCryptoKey();
                skillPointSetCount = 0;
            }
            if (OnSkillPointsUpdated != null)
            {
                OnSkillPointsUpdated();
            }
        } }
    public int[] IndexDropSet { get { return indexDropSet; } }
    public int ActivatedSkillsCount { get { return activatedSkillsCount; } }
    public string CurrentEventId { get; private set; }
    public string CurrentEventDataId { get; private set; }
    public string CurrentUniqueEventCode { get { return string.Format("{0}_{1}", "MONTHLY", CurrentEventDataId); } }
    public ObscuredInt ChestsAvailable { get; private set; }
    public MonthlyUpgradeSkill FinalSkill { get { return finalSkill; } }
    /// <summary>
    /// Points collected this event: unspent points plus one for each activation, including final
    /// skill upgrades.
    /// </summary>
    public int MonthlyCollectedSkillPoints { get { return SkillPoints + ActivatedSkillsCount; } }
    private bool IsMonthlyEventActive { get { return MonoSingleton<EventsManager>.Instance.CheckIsEventActive("MONTHLY", false); } }
    /// <summary>
    /// While this event is active, skill stats are still tallied locally but not pushed to
    /// GlobalStatSystem.
    /// </summary>
    private bool IsMonthlyGeneEventActive { get { return MonoSingleton<EventsManager>.Instance.CheckIsEventActive("MONTHLY_GENE", false); } }

    protected override void init()
    {
        base.init();

        for (int i = 0; i < monthlySkillSettingsList.Length; i++)
        {
            if (monthlySkillSettingsList[i] != null)
            {
                // On a duplicate id the first settings keep the slot and later ones are only
                // logged.
                if (monthlySkillSettingsDict.ContainsKey(monthlySkillSettingsList[i].id))
                {
                    DebugEx.EditorLogWarningFormat("Duplicate Monthly Skill Settings ID : {0}", monthlySkillSettingsList[i].id);
                }
                else
                {
                    monthlySkillSettingsDict.Add(monthlySkillSettingsList[i].id, monthlySkillSettingsList[i]);
                }
            }
        }

        SaveGameSystem.Instance.RegisterSaveGameData("MonthlySkill", this);
    }

    public void Load()
    {
        CheckEvent();
        MonoSingleton<EventsManager>.Instance.OnEventLoaded += CheckEvent;
        MonoSingleton<EventsManager>.Instance.OnEventUpdated += CheckEvent;
    }

    private void CheckEvent()
    {
        var monthlyEventData = MonoSingleton<EventsManager>.Instance.GetEventByEventCode("MONTHLY");
        if (monthlyEventData != null)
        {
            // this monthly event isn't register to monthly skill system yet.
            string eventDataString = monthlyEventData.serverEventDataString;
            if (monthlyEventData.id != CurrentEventId)
            {
                ResetMonthlyEventData();
                CurrentEventId = monthlyEventData.id;
            }

            // The event data is parsed on every check, but InitMonthlySkills builds the card only
            // once per event.
            MonthlySkillChosenData monthlySkillChosenData = JsonConvert.DeserializeObject<MonthlySkillChosenData>(eventDataString);
            CurrentEventDataId = monthlySkillChosenData.Id;
            InitMonthlySkills(monthlySkillChosenData.BingoSkillIdList);
        }
    }

    private void InitMonthlySkills(int[] bingoSkillIdList)
    {
        if (isMonthlyEventDataInit == false)
        {
            InitBingoCard(bingoSkillIdList);
            InitUpgradeSkill();
            isMonthlyEventDataInit = true;

            if (OnMonthlySkillsInit != null)
            {
                OnMonthlySkillsInit();
            }
        }
    }

    private void InitBingoCard(int[] bingoSkillIdList)
    {
        if (monthlyBingoCard == null)
        {
            MonthlySkill[] items = new MonthlySkill[TotalBingoItems];
            List<int> specialGenesIndex = new List<int>();
            for (int i = 0; i < items.Length; i++)
            {
                // Cell i uses the id at the same position in the server list; a missing position
                // or an unknown id falls back to defaultSkillSetting.
                if (bingoSkillIdList.HasIndex(i) && monthlySkillSettingsDict.ContainsKey(bingoSkillIdList[i]))
                {
                    var settings = monthlySkillSettingsDict[bingoSkillIdList[i]];
                    items[i] = new MonthlySkill(i, settings);
                    if(settings.type == MonthlySkillSettings.SkillType.Special)
                    {
                        specialGenesIndex.Add(i);
                    }
                } 
                if(items[i] == null)
                {
                    items[i] = new MonthlySkill(i, defaultSkillSetting);
                }
            }
            
            monthlyBingoCard = new BingoCard<MonthlySkill>(BINGO_WIDTH, BINGO_HEIGHT, items);

            // Passing the saved seed reproduces the saved order, and null means a fresh event gets
            // a new random seed.
            GenerateDropSet(specialGenesIndex, dropSetSeed);

            // Replays saved progress by activating the first ActivatedSkillsCount cells of the
            // drop order, including their boost actions, so stats match the saved state.
            for (int i = 0; i < ActivatedSkillsCount; i++)
            {
                if (indexDropSet.HasIndex(i))
                {
                    ActivateSkill(monthlyBingoCard.GetItem(indexDropSet[i]));
                }
            }

            // Subscribed after the replay, so lines completed while replaying add no chests;
            // ChestsAvailable comes from the save instead.
            monthlyBingoCard.OnLineCompleted += BingoCardLineCompletedHandler;

            if (isWaitingForChestFix)
            {
                FixChestsAvailable();
            }
        }
    }

    private void BingoCardLineCompletedHandler(BingoCard<MonthlySkill>.BingoLine line)
    {
        if (line.IsCompleted)
        {
            ++ChestsAvailable;
        }
    }

    private void GenerateDropSet(List<int> specialGenesIndex, int? seed = null)
    {
        if (seed == null)
        {
            seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
        }
        // Seeding UnityEngine.Random makes the shuffles and picks below repeat for the same seed.
        UnityEngine.Random.InitState(seed.Value);
        dropSetSeed = seed.Value;

        if (chestSetIndex == null)
        {
            chestSetIndex = currentChestRewardDataSetIndex;
        }
        var chestRewardDataSet = chestRewardDataSets[chestSetIndex.Value];
        List<RewardItemData> tempChestDropSet = new List<RewardItemData>();
        // Each reward is repeated by its count, e.g. counts 3 and 1 give four entries, then the
        // list is shuffled.
        for (int i = 0; i < chestRewardDataSet.rewardDataList.Length; i++)
        {
            for (int j = 0; j < chestRewardDataSet.rewardDataList[i].count; j++)
            {
                tempChestDropSet.Add(chestRewardDataSet.rewardDataList[i].rewardData);
            }
        }
        chestDropSet = tempChestDropSet.Shuffle().ToArray();

        indexDropSet = new int[TotalBingoItems];
        for (int i = 0; i < indexDropSet.Length; i++)
        {
            indexDropSet[i] = i;
        }
        // indexDropSet is a shuffled order of all cell indexes; position n holds the cell that the
        // n-th activation unlocks.
        indexDropSet = indexDropSet.Shuffle();

        specialGenesIndex = specialGenesIndex.Shuffle();
        var axis = RandomEx.WeightedChoice(new[] { BingoCard.LineAxis.Horizontal, BingoCard.LineAxis.Vertical, BingoCard.LineAxis.DiagonalTopLeft, BingoCard.LineAxis.DiagonalTopRight }, new[] { 10, 10, 1, 1 });
        int lineTypeValue = 0;

        if (axis == BingoCard.LineAxis.Horizontal)
        {
            lineTypeValue = UnityEngine.Random.Range(0, BINGO_WIDTH);
        }
        else if (axis == BingoCard.LineAxis.Vertical)
        {
            lineTypeValue = UnityEngine.Random.Range(0, BINGO_HEIGHT);
        }

        var line = monthlyBingoCard.GetBingoLine(axis, lineTypeValue);
        int[] lineArrayNumbers = RandomEx.RangeN(0, GUARANTEED_BINGO_COUNT, line.Length, true, null);

        HashSet<int> itemsTakenIndexHashSet = new HashSet<int>();
        using (var lineItemsEnumerator = line.LineItems.GetEnumerator())
        {
            for (int i = 0; i < lineArrayNumbers.Length && lineItemsEnumerator.MoveNext(); i++)
            {
                // Each cell of the chosen line is swapped from its current position into a
                // position RangeN returns for 0 to GUARANTEED_BINGO_COUNT, which places that line
                // early in the order.
                indexDropSet.SwapElements(lineArrayNumbers[i], indexDropSet.IndexOf(lineItemsEnumerator.Current.ItemIndex));
                if (lineItemsEnumerator.Current.SkillType == MonthlySkillSettings.SkillType.Special)
                {
                    // Special cells already placed by the line are dropped so the special
                    // placement below does not move them again.
                    specialGenesIndex.Remove(lineItemsEnumerator.Current.ItemIndex);
                }
                // Positions taken by the line are recorded and passed to RangeN so the special
                // placements avoid them.
                itemsTakenIndexHashSet.Add(lineArrayNumbers[i]);
            }
        }

        // Each row is start, end and count: 1 special cell within the first 10 positions, 4 within
        // 10 to 50 and 5 within 50 to 100.
        int[][] specialGenesRandomRange = new[]
        {
            new int[]{ 0, BINGO_WIDTH, 1 },
            new int[]{ BINGO_WIDTH, GUARANTEED_BINGO_COUNT, 4 },
            new int[]{ GUARANTEED_BINGO_COUNT, BINGO_WIDTH * BINGO_HEIGHT, 5 },
        };

        int specialGenesIndexCount = 0;

        for (int j = 0; j < specialGenesRandomRange.Length; j++)
        {
            int[] randomRangeIndexes = RandomEx.RangeN(specialGenesRandomRange[j][0], specialGenesRandomRange[j][1], specialGenesRandomRange[j][2], true, itemsTakenIndexHashSet);
            for (int i = 0; i < randomRangeIndexes.Length; i++)
            {
                // With fewer than 10 special cells the extra picks are skipped; with more, the
                // rest keep their shuffled positions.
                if(specialGenesIndex.HasIndex(specialGenesIndexCount))
                {
                    indexDropSet.SwapElements(randomRangeIndexes[i], indexDropSet.IndexOf(specialGenesIndex[specialGenesIndexCount]));
                    ++specialGenesIndexCount;
                }
            }
        }
    }

    private void DestroyBingoCard()
    {
        if (monthlyBingoCard != null)
        {
            monthlyBingoCard.OnLineCompleted -= BingoCardLineCompletedHandler;
            foreach (var item in monthlyBingoCard.Items)
            {
                if (item.IsCompleted)
                {
                    // Only completed items contributed stats, so only their stats are removed from
                    // the global system and the tally.
                    RemoveMonthlySkillStats(item);
                }
            }
            monthlyBingoCard = null;
        }
    }

    private void InitUpgradeSkill()
    {
        if (finalSkill == null)
        {
            // Index ItemCount, 100, puts the final skill right after the card cells.
            finalSkill = new MonthlyUpgradeSkill(monthlyBingoCard.ItemCount, finalSkillSetting);
            if (ActivatedSkillsCount - monthlyBingoCard.ItemCount > 0)
            {
                finalSkill.Activate();
                // Activations beyond the card become upgrade levels, e.g. 104 activations restore
                // upgrade level 4.
                finalSkill.SetUpgradeLevel(ActivatedSkillsCount - monthlyBingoCard.ItemCount);
                AddMonthlySkillStats(finalSkill);
            }
        }
    }

    private void DestroyUpgradeSkill()
    {
        if(finalSkill != null)
        {
            RemoveMonthlySkillStats(finalSkill);
            finalSkill = null;
        }
    }

    public void AddSkillPoints(int value)
    {
        // The sum is clamped at zero, so a negative value can never make SkillPoints negative.
        int resultValue = SkillPoints + value;
        if (resultValue < 0)
        {
            resultValue = 0;
        }
        SkillPoints = resultValue;
    }

    public RewardItemData OpenChest()
    {
        if(ChestsAvailable > 0)
        {
            --ChestsAvailable;
            // openedChestsCount wraps by modulo, so rewards repeat the shuffled set once every
            // entry has been given.
            RewardItemData rewardItemData = chestDropSet[openedChestsCount % chestDropSet.Length];
            ++openedChestsCount;
            return rewardItemData;
        }
        return null;
    }

    public int GetNextSkillIndex()
    {
        if (indexDropSet.HasIndex(ActivatedSkillsCount))
        {
            // ActivatedSkillsCount is the position of the next activation; -1 means every cell is
            // active.
            return indexDropSet[ActivatedSkillsCount];
        }
        return -1;
    }

    public MonthlySkill ActivateNextSkill()
    {
        if (SkillPoints > 0)
        {
            int skillIndex = GetNextSkillIndex();
            AddSkillPoints(-1);
            // The count also rises for final skill upgrades, which is how InitUpgradeSkill later
            // restores the upgrade level.
            ++activatedSkillsCount;

            MonthlySkill monthlySkill = null;
            if (skillIndex >= 0)
            {
                monthlySkill = monthlyBingoCard.GetItem(skillIndex);
                ActivateSkill(monthlySkill);
            }
            else
            {
                monthlySkill = finalSkill;
                UpgradeSkill(finalSkill);
            }

            return monthlySkill;
        }
        return null;
    }

    private void ActivateSkill(MonthlySkill monthlySkill)
    {
        monthlySkill.Activate();
        AddMonthlySkillStats(monthlySkill);
        DoOnActivateAction(monthlySkill);
    }

    private void DoOnActivateAction(MonthlySkill monthlySkill)
    {
        switch (monthlySkill.ActivateAction)
        {
            case MonthlySkillSettings.SpecialAction.BoostHorizontal:
                // The activating skill's own row is boosted, including the skill itself if its
                // type is Normal.
                var hLine = monthlyBingoCard.GetBingoLine(BingoCard.LineAxis.Horizontal, monthlySkill);
                foreach (var skill in hLine.LineItems)
                {
                    BoostSkill(skill);
                }
                break;
            case MonthlySkillSettings.SpecialAction.BoostVertical:
                var vLine = monthlyBingoCard.GetBingoLine(BingoCard.LineAxis.Vertical, monthlySkill);
                foreach (var skill in vLine.LineItems)
                {
                    BoostSkill(skill);
                }
                break;
        }
    }

    private void BoostSkill(MonthlySkill monthlySkill)
    {
        // Only Normal skills accept boosts.
        if (monthlySkill.SkillType == MonthlySkillSettings.SkillType.Normal)
        {
            if (monthlySkill.IsCompleted)
            {
                // Removing the old stats before boosting and adding the new ones after keeps the
                // global totals matched to the doubled value.
                RemoveMonthlySkillStats(monthlySkill);
            }

            monthlySkill.Boost();

            if (monthlySkill.IsCompleted)
            {
                AddMonthlySkillStats(monthlySkill);
            }
        }
    }

    private void UpgradeSkill(MonthlyUpgradeSkill monthlyUpgradeSkill)
    {
        // Activate only recalculates stats when it first turns the skill on, so an active skill's
        // old stats are removed before Upgrade changes them and re-added after.
        if (monthlyUpgradeSkill.IsActivated == true)
        {
            RemoveMonthlySkillStats(monthlyUpgradeSkill);
        }
        else
        {
            monthlyUpgradeSkill.Activate();
        }

        monthlyUpgradeSkill.Upgrade();

        if (monthlyUpgradeSkill.IsActivated == true)
        {
            AddMonthlySkillStats(monthlyUpgradeSkill);
        }
    }

    private void AddMonthlySkillStats(MonthlySkill monthlySkill)
    {
        for(int i=0;i<monthlySkill.SkillStats.Length;i++)
        {
            if (!IsMonthlyGeneEventActive)
                MonoSingleton<GlobalStatSystem>.Instance.AddStat(monthlySkill.SkillStats[i]);
            AddDictionaryAmount(monthlySkill.SkillStats[i]);
        }
    }

    private void RemoveMonthlySkillStats(MonthlySkill monthlySkill)
    {
        for (int i = 0; i < monthlySkill.SkillStats.Length; i++)
        {
            if (!IsMonthlyGeneEventActive)
                MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(monthlySkill.SkillStats[i]);
            RemoveDictionaryAmount(monthlySkill.SkillStats[i]);
        }
    }

    private void AddDictionaryAmount(Stat tempStat)
    {
        if (!monthlyStatsAmountDict.ContainsKey(tempStat.type))
        {
            monthlyStatsAmountDict.Add(tempStat.type, 0);
        }

        monthlyStatsAmountDict[tempStat.type] += tempStat.amount;
    }

    private void RemoveDictionaryAmount(Stat tempStat)
    {
        // Removing a type that was never added does nothing.
        if(monthlyStatsAmountDict.ContainsKey(tempStat.type))
        {
           monthlyStatsAmountDict[tempStat.type] -= tempStat.amount;
        }
    }

    public int GetDictionaryAmount(Stat.Type type)
    {
        if (monthlyStatsAmountDict.ContainsKey(type)) {
            return monthlyStatsAmountDict[type];
        }

        return 0;
    }

    private void ResetMonthlyEventData()
    {
        activatedSkillsCount = 0;
        dropSetSeed = null;
        chestSetIndex = null;
        SkillPoints = 0;
        ChestsAvailable = 0;
        openedChestsCount = 0;
        isMonthlyEventDataInit = false;
        DestroyBingoCard();
        DestroyUpgradeSkill();

        // An empty id makes the next CheckEvent treat the current event as new and record its id.
        CurrentEventId = string.Empty;
    }

    public void ResetMonthlySkills()
    {
        ResetMonthlyEventData();
        // Rebuilds the card and final skill for the active event right after clearing them.
        CheckEvent();
    }

    private void FixChestsAvailable()
    {
        if (monthlyBingoCard != null)
        {
            var lines = monthlyBingoCard.GetAllBingoLines();
            int lineCompletedCount = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].IsCompleted)
                {
                    ++lineCompletedCount;
                }
            }

            // Each completed line should give one chest, either waiting or opened; e.g. 3
            // completed lines, 1 waiting and 1 opened adds 1 chest.
            if (lineCompletedCount > ChestsAvailable + openedChestsCount)
            {
                int difference = lineCompletedCount - (ChestsAvailable + openedChestsCount);
                ChestsAvailable += difference;
            }

            isWaitingForChestFix = false;
        }
        else
        {
            isWaitingForChestFix = true;
        }
    }

    public string GetSaveGameData()
    {
        // No per-cell state is stored; the seed and activation count are enough to rebuild the
        // card.
        MonthlySkillManagerSaveData tempData = new MonthlySkillManagerSaveData()
        {
            EventId = CurrentEventId,
            Points = SkillPoints,
            Seed = dropSetSeed,
            Activated = activatedSkillsCount,
            Chest = ChestsAvailable,
            ChestOpened = openedChestsCount,
            ChestSetIndex = chestSetIndex
        };
        return JsonConvert.SerializeObject(tempData);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        MonthlySkillManagerSaveData tempData = JsonConvert.DeserializeObject<MonthlySkillManagerSaveData>(dataString);

        CurrentEventId = tempData.EventId;
        SkillPoints = tempData.Points;
        dropSetSeed = tempData.Seed;
        activatedSkillsCount = tempData.Activated;
        ChestsAvailable = tempData.Chest;
        openedChestsCount = tempData.ChestOpened;
        chestSetIndex = tempData.ChestSetIndex;

        // Saves of version 45 or lower recount chests from completed lines, deferred through
        // isWaitingForChestFix until the card is built.
        if(versionNumber <= 45)
        {
            FixChestsAvailable();
        }
    }
}

/*
 * Tracks a level and experience total for the monthly event and turns each level gained into a
 * monthly skill point. AddExp adds exp, then CheckIfLevelUp calls LevelUp while the exp covers the
 * requirement. AddLevel grants the skill point through MonthlySkillManager and sends one analytics
 * event per level. Progress is saved as JSON and restored by LoadSaveGameData. Load then corrects
 * skill points for older saves, recomputes the requirement and listens for event changes,
 * resetting progress whenever the monthly event id differs from the saved one.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System;
using UnityEngine;

public class MonthlyLevelManager : MonoSingleton<MonthlyLevelManager>, ISaveGameDataHandler
{
    private const int MIN_LEVEL = 1;
    /// <summary>
    /// Levels stop rising at MAX_LEVEL, but LevelUp still consumes exp at that level.
    /// </summary>
    private const int MAX_LEVEL = 999;

    public Action OnInit;
    public Action OnLevelUp;
    public Action OnLevelCountChanged;
    public Action OnExpChanged;

    /// <summary>
    /// ObscuredInt is the Anti-Cheat Toolkit type that keeps its value encrypted in memory and
    /// converts implicitly to and from int.
    /// </summary>
    private ObscuredInt currentExp = 0;
    /// <summary>
    /// The starting 100 is replaced by the formula result for the current level in Load and
    /// ResetOnMonthly.
    /// </summary>
    private ObscuredInt requiredExpForNextLevel = 100;
    private ObscuredInt currentLevel = MIN_LEVEL;

    /// <summary>
    /// Set by LoadSaveGameData for saves of version 44 or 45, and cleared by FixSkillPoints once
    /// MonthlySkillManager is ready.
    /// </summary>
    private bool isWaitingForMonthlySkillPointFix;
    /// <summary>
    /// Id of the monthly event this progress belongs to; a different id reported by EventsManager
    /// triggers ResetOnMonthly.
    /// </summary>
    private string savedEventId;

    public float CurrentExp { get { return currentExp.GetDecrypted(); } }
    /// <summary>
    /// Levels gained since the last ClearNewLevelCount; it is saved with the progress and zeroed on
    /// a monthly reset.
    /// </summary>
    public int NewLevelCount { get; private set; }

    public void ClearNewLevelCount()
    {
        NewLevelCount = 0;
        if (OnLevelCountChanged != null)
        {
            OnLevelCountChanged();
        }
    }

    public int RequiredExpForNextLevel { get { return requiredExpForNextLevel; } }

    public float GetExpFraction()
    {
        // Casting currentExp to float makes the division fractional, e.g. 30 exp of a 120
        // requirement gives 0.25 rather than integer 0.
        return (float)currentExp / requiredExpForNextLevel;
    }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("MonthlyLevel", this);

        // The flag is set only by LoadSaveGameData, so the correction runs here only when saved
        // data was applied before this point.
        if (isWaitingForMonthlySkillPointFix)
        {
            FixSkillPoints();
        }

        // The requirement is not saved, so it is recomputed from the loaded level.
        UpdateExpRequired(currentLevel);

        MonoSingleton<EventsManager>.Instance.OnEventLoaded += CheckEventHandler;
        MonoSingleton<EventsManager>.Instance.OnEventUpdated += CheckEventHandler;

        if (OnInit != null)
        {
            OnInit();
        }
    }

    private void CheckEventHandler()
    {
        var eventData = MonoSingleton<EventsManager>.Instance.GetEventByEventCode("MONTHLY");
        if (eventData != null)
        {
            // Comparing with the saved id keeps progress across restarts within one event; the new
            // id is stored after the reset, so each new event resets once.
            if (eventData.id != savedEventId)
            {
                ResetOnMonthly();
                savedEventId = eventData.id;
            }
        }
    }

    public bool AddExp(int exp)
    {
        // Negative amounts are clamped to zero, so exp never drops here. OnExpChanged fires before
        // level-ups are applied, and the return value is true if at least one level was gained.
        currentExp += Mathf.Clamp(exp, 0, int.MaxValue);
        if (OnExpChanged != null)
        {
            OnExpChanged();
        }

        return CheckIfLevelUp();
    }

    public void ResetOnMonthly()
    {
        currentExp = 0;
        requiredExpForNextLevel = 0;
        currentLevel = MIN_LEVEL;
        UpdateExpRequired(currentLevel);
        NewLevelCount = 0;
    }

    private bool CheckIfLevelUp()
    {
        // Applies every level the exp covers; what is left counts toward the next one.
        bool isLevelUp = false;
        while (currentExp >= requiredExpForNextLevel)
        {
            LevelUp(1);
            isLevelUp = true;
        }
        return isLevelUp;
    }

    private void LevelUp(int levels)
    {
        // At MAX_LEVEL no level or skill point is added, yet the requirement is still subtracted
        // so the loop in CheckIfLevelUp ends.
        if (currentLevel < MAX_LEVEL)
        {
            AddLevel(levels);
        }
        // Subtracting before recalculating uses the requirement of the level just finished, and
        // the remainder carries into the new level.
        currentExp -= requiredExpForNextLevel;
        UpdateExpRequired(currentLevel);

        if (OnLevelUp != null)
        {
            OnLevelUp();
        }
    }

    private void AddLevel(int levels)
    {
        // Read before AddSkillPoints so the analytics numbers start at the previous count; e.g. 7
        // collected points and one level sends suffix 007.
        int prevSkillPointsCount = MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints;
        currentLevel += levels;

        MonoSingleton<MonthlySkillManager>.Instance.AddSkillPoints(levels);

        NewLevelCount += levels;
        if (OnLevelCountChanged != null)
        {
            OnLevelCountChanged();
        }

        for (int j = 0; j < levels; j++)
        {
            AnalyticsManager.SendDesignEvent(string.Format("Events:{0}:Collected:{1}",
                MonoSingleton<MonthlySkillManager>.Instance.CurrentUniqueEventCode, (prevSkillPointsCount + j).ToString("D3")), 1);
        }
    }

    private void UpdateExpRequired(int level)
    {
        requiredExpForNextLevel = FormulaCalculations.CalculateMonthlyExpRequired(level);
    }

    private void FixSkillPoints()
    {
        if (MonoSingleton<MonthlySkillManager>.isInstanceReady)
        {
            // MonthlyCollectedSkillPoints counts spent and unspent points, so one is expected per
            // level reached; e.g. level 5 with 3 collected adds 2 points and sends analytics for
            // 003 and 004.
            if (currentLevel > MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints)
            {
                int prevCollectedSkillPoints = MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints;
                int addedSkillPoints = currentLevel - MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints;
                MonoSingleton<MonthlySkillManager>.Instance.AddSkillPoints(addedSkillPoints);

                for (int i = 0; i < addedSkillPoints; i++)
                {
                    AnalyticsManager.SendDesignEvent(string.Format("Events:{0}:Collected:{1}",
                        MonoSingleton<MonthlySkillManager>.Instance.CurrentUniqueEventCode, (prevCollectedSkillPoints + i).ToString("D3")), 1);
                }
            }
            // Cleared only inside the readiness check, so the flag stays set when
            // MonthlySkillManager is not ready yet.
            isWaitingForMonthlySkillPointFix = false;
        }
    }

    public string GetSaveGameData()
    {
        MonthlyLevelSystemSaveData tempData = new MonthlyLevelSystemSaveData()
        {
            EventId = savedEventId,
            Level = currentLevel,
            Exp = currentExp,
            newLevel = NewLevelCount
        };
        return JsonConvert.SerializeObject(tempData);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        MonthlyLevelSystemSaveData tempData = JsonConvert.DeserializeObject<MonthlyLevelSystemSaveData>(dataString);
        // Data from version 43 or below, or data that deserializes to null, is ignored and the
        // defaults remain.
        if(tempData!=null && versionNumber > 43 )
        {
            savedEventId = tempData.EventId;
            currentLevel = tempData.Level;
            currentExp = tempData.Exp;
            NewLevelCount = tempData.newLevel;
            if (versionNumber <= 45)
            {
                isWaitingForMonthlySkillPointFix = true;
            }
        }
    }
}

/*
 * Drives one row of an upgrade list that levels every player creature together. It shows creature
 * slot 0's level, a queen-damage stat and the average damage, plus an upgrade button priced from
 * slot 0. Gold and creature-stat events only set dirty flags, and LateUpdate turns those flags
 * into redraws. A click on any upgrade button passes that button's upgradeLevels to
 * UpgradeSystem.UpdatePlayerCreatures and restarts a timer. A long press or double click on the
 * enabled main button computes and opens extra buttons that buy several levels at once, and Update
 * hides them once extraButtonVisibleTime seconds pass without a click.
 */
using UnityEngine;

public class AllPlayerCreatureUpgradeListItem : MonoBehaviour
{
    public tk2dUILayout parentLayout;
    public tk2dUIItem listItem;
    public ToggleSprite backgroundToggleSprite;
    public tk2dTextMesh levelText;
    public tk2dTextMesh queenDamageText;
    public tk2dTextMesh averageDamageText;
    public UpgradeButton upgradeButton;
    /// <summary>
    /// Filled by UpdateExtraUpgradeButtons from the leading valid level amounts; a button beyond
    /// the number of valid amounts is hidden.
    /// </summary>
    public UpgradeButton[] extraUpgradeButtons;
    public Transform buttonsContainer;
    public GameObject extraUpgradeButtonsContainer;
    public tk2dUIItemEx upgradeButtonUiItemEx;
    public PlayerCreatureUpgradeList playerCreatureUpgradeList;
    /// <summary>
    /// Seconds the extra buttons stay open after they are opened or after the last click on any
    /// upgrade button.
    /// </summary>
    public float extraButtonVisibleTime = 3f;

    public Transform thisTransform;
    public tk2dUILayout uiLayout;

    /// <summary>
    /// Time of the last upgrade click or opening of the extra buttons. Starting at -999 means the
    /// hide check in Update counts as already expired.
    /// </summary>
    float previousUpgradeButtonClickTime = -999f;
    /// <summary>
    /// Dirty flags are set by the event handlers and OnEnable and cleared by the matching Update
    /// method, so a burst of events costs one redraw.
    /// </summary>
    bool isCreatureStatInfoRequireUpdate;
    bool isButtonsRequireUpdate;
    bool isAverageStatInfoRequireUpdate;

    /// <summary>
    /// These subscriptions last for the component's whole life, unlike the gold one in OnEnable.
    /// Stat events therefore still set their flags while the object is disabled. LateUpdate does
    /// not run then, so the redraw waits until the object is enabled again.
    /// </summary>
    void Awake ()
    {
        listItem.OnClickUIItem += ListItemClickHandler;
        upgradeButton.OnClickUIItem += UpgradeButtonClickHandler;
        upgradeButtonUiItemEx.OnDoubleClickUIItem += UpgradeButtonDoubleClickHandler;
        upgradeButtonUiItemEx.OnLongPressUIItem += UpgradeButtonLongPressHandler;
        PlayerCreatureSystem.Instance.OnCreatureSlotStatsRecalculated += PlayerCreatureSlotStatsRecalculatedHandler;
        PlayerCreatureSystem.Instance.OnAverageStatsRecalculated += PlayerCreatureAverageStatsRecalculatedHandler;
        // Extra buttons share the main click handler; each one tells it how many levels to buy
        // through its own upgradeLevels.
        for (int i = 0; i < extraUpgradeButtons.Length; i++)
        {
            extraUpgradeButtons[i].OnClickUIItem += UpgradeButtonClickHandler;
        }
    }
    
    void Start ()
    {
        extraUpgradeButtonsContainer.SetActive(false);
        // Insets this row 10 units from each side of the parent layout.
        uiLayout.SetBoundsLeft(parentLayout.GetBoundsLeft() + 10);
        uiLayout.SetBoundsRight(parentLayout.GetBoundsRight() - 10);
    }
    
    void Update ()
    {
        // Example with the default 3 s: a click at time 12 keeps the extra buttons open until
        // Time.time reaches 15, and each further click pushes that back.
        if(extraUpgradeButtonsContainer.activeSelf && previousUpgradeButtonClickTime + extraButtonVisibleTime <= Time.time)
        {
            extraUpgradeButtonsContainer.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws at most once per frame no matter how many gold or stat events arrived. Creature
    /// stats and average stats are each redrawn when their own flag is set.
    /// </summary>
    void LateUpdate()
    {
        if (isButtonsRequireUpdate)
        {
            UpdateButtons();
        }
        if (isCreatureStatInfoRequireUpdate)
        {
            UpdateCreatureStatInfo();
        }
        if (isAverageStatInfoRequireUpdate)
        {
            UpdateAverageStatInfo();
        }
    }

	void OnEnable ()
	{
		PlayerSystem.Instance.OnDisplayedGoldUpdated += PlayerGoldUpdatedHandler;
		
		// Gold events are not received while disabled, so the buttons are marked for refresh
		// directly; the two stat flags are set for the same reason.
		PlayerGoldUpdatedHandler();
		
		isCreatureStatInfoRequireUpdate = true;
		isAverageStatInfoRequireUpdate = true;
	}
	
	void OnDisable()
	{
		PlayerSystem.Instance.OnDisplayedGoldUpdated -= PlayerGoldUpdatedHandler;
	}

    public void UpdateCreatureStatInfo()
    {
        // The level shown is creature slot 0's, the same slot the upgrade cost is read from.
        UpdateLevelText(PlayerCreatureSystem.Instance.CreatureSlots[0].Level);
        UpdateQueenDamageText(FormulaCalculations.GetStatAllPlayerCreatureBonusFromAutoDamage());
        isCreatureStatInfoRequireUpdate = false;
    }
    
    public void UpdateButtons()
    {
        UpdateUpgradeButtons();
        isButtonsRequireUpdate = false;
    }

    public void UpdateAverageStatInfo()
    {
        UpdateAverageDamageText(PlayerCreatureSystem.Instance.AverageDamage);
        isAverageStatInfoRequireUpdate = false;
    }
    
    public void UpdateLevelText(int level)
    {
        // Each localized format receives the value, a highlight colour code and white's colour
        // code, in that order.
        string textFormat = Language.Get("ui_textformat_level_colored", "Game");
        levelText.SetText(string.Format(textFormat,
                                        level.ToString(), 
                                        MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode(), 
                                        Color.white.ToTk2dTextColorCode()), true);
    }

    public void UpdateQueenDamageText(float damage)
    {
        string textFormat = Language.Get("ui_textformat_queendpstodamage_colored", "Game");
        // The "0.0" format keeps one decimal, e.g. 12.36 shows as 12.4.
        queenDamageText.SetText(string.Format(textFormat,
                                              damage.ToString("0.0"),
                                              MonoSingleton<ColorSettingManager>.Instance.uiQueenDPSToDmgColor.ToTk2dTextColorCode(),
                                              Color.white.ToTk2dTextColorCode()), true);
    }
    
    public void UpdateAverageDamageText(BigNumber damage)
    {
        string textFormat = Language.Get("ui_textformat_averagedamage_colored", "Game");
        averageDamageText.SetText(string.Format(textFormat,
                                                damage.ToGameDisplayString(),
                                                MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2.ToTk2dTextColorCode(),
                                                Color.white.ToTk2dTextColorCode()), true);
    }
    
    public void UpdateUpgradeButtons()
    {       
        CreatureSlot slot = PlayerCreatureSystem.Instance.CreatureSlots[0];
        
        string textFormat2 = Language.Get("ui_textformat_increasedamage", "Game");
        // Cost of one level for slot 0 at its current level; the main button is enabled only while
        // displayed gold covers it.
        BigNumber cost = FormulaCalculations.CalculateCreatureUpgradeCost(slot, slot.Level);
        upgradeButton.UpdateGoldText(cost);
        BigNumber allDamageIncrease = BigNumber.ZERO;
        int unlockedCreatureCount = 0;
        // Only unlocked slots count, each adding the damage it gains from its current level to the
        // next.
        for(int i = 0; i < PlayerCreatureSystem.Instance.CreatureSlots.Length; i++)
        {
            if(!PlayerCreatureSystem.Instance.CreatureSlots[i].IsLocked)
            {
                allDamageIncrease += FormulaCalculations.CalculatePlayerCreatureDamageDifference(PlayerCreatureSystem.Instance.CreatureSlots[i], 
                                                                                                       PlayerCreatureSystem.Instance.CreatureSlots[i].Level, 
                                                                                                       PlayerCreatureSystem.Instance.CreatureSlots[i].Level + 1);
                unlockedCreatureCount++;
            }
        }
        // The sum is rounded, divided by the unlocked count, then floored. Example: gains of 10.4,
        // 20.2 and 30.1 sum to 60.7, round to 61, and 61 / 3 = 20.33 floors to 20.
        allDamageIncrease = BigNumber.Floor(BigNumber.Round(allDamageIncrease) / unlockedCreatureCount);
        upgradeButton.UpdateButtonText2(string.Format(textFormat2, allDamageIncrease.ToGameDisplayString()));
        
        if(PlayerSystem.Instance.DisplayedGold >= cost)
        {
            upgradeButton.IsEnabled = true;
        }
        else
        {
            upgradeButton.IsEnabled = false;
        }
        
        // Extra buttons are only recomputed while visible; ShowExtraUpgradeButtons computes them
        // itself before opening.
        if(extraUpgradeButtonsContainer.activeSelf)
        {
            UpdateExtraUpgradeButtons();
        }
    }

    /// <summary>
    /// Works out how many levels of slot 0 the displayed gold can buy, up to 1000, and turns that
    /// into at most three amounts with their costs for the extra buttons.
    /// </summary>
    private void UpdateExtraUpgradeButtons()
    {
        CreatureSlot slot = PlayerCreatureSystem.Instance.CreatureSlots[0];
        
        int upgradeAmountIndex = 0;
        BigNumber calculatedUpgradeCost = new BigNumber();
        int calculatedLevels = 0;
        BigNumber totalUpgradeCost = new BigNumber();
        int validExtraUpgradeButtons = 0;
        // Index of the target replaced by a partial amount, or -1 when none is; the button for
        // that index gets the max label.
        int extraButtonJumpUpgradeAmount = -1;
        int upgradeAmountCount = 3;
        
        int[] upgradeAmounts = new int[upgradeAmountCount];
        BigNumber[] upgradeCosts = new BigNumber[upgradeAmountCount];
        
        int level = slot.Level;
        
        for(int k = 0; k < upgradeAmountCount; k++)
        {
            // Targets are 10, 100 and 1000 levels.
            upgradeAmounts[k] = Mathf.RoundToInt(Mathf.Pow(10, k + 1));
            upgradeCosts[k] = new BigNumber();
        }
        
        // Adds the cost of each next level in turn, rounding the running total, until the total
        // exceeds displayed gold or 1000 levels have been summed.
        for(int j = 0; j < upgradeAmounts[upgradeAmountCount - 1]; j++)
        {
            totalUpgradeCost = BigNumber.Round(totalUpgradeCost + FormulaCalculations.CalculateCreatureUpgradeCost(slot, level + j));
            if(PlayerSystem.Instance.DisplayedGold < totalUpgradeCost)
            {
                // On running out after j affordable levels, the current target becomes j if j is
                // at least half of it (5, 50 or 500) or if j is 2 to 4; otherwise it and later
                // targets stay unreached. Examples: affording 60 levels gives 10 and 60, with 60
                // as the jump; affording 37 gives only 10; affording 3 gives only 3.
                if(j >= Mathf.RoundToInt(upgradeAmounts[upgradeAmountIndex] * 0.5f) || (j > 1 && j < 5))
                {
                    upgradeAmounts[upgradeAmountIndex] = j;
                    // Subtracting the unaffordable level's cost leaves the cost of the j levels
                    // that gold covers.
                    upgradeCosts[upgradeAmountIndex] = BigNumber.Round(totalUpgradeCost - FormulaCalculations.CalculateCreatureUpgradeCost(slot, level + j));
                    extraButtonJumpUpgradeAmount = upgradeAmountIndex;
                }
                break;
            }

            calculatedUpgradeCost = totalUpgradeCost;
            calculatedLevels = j + 1;
            
            // Reaching a target exactly stores its cost and moves on to the next target.
            if(calculatedLevels == upgradeAmounts[upgradeAmountIndex])
            {
                upgradeCosts[upgradeAmountIndex] = calculatedUpgradeCost;
                upgradeAmountIndex++;
            }
        }
        
        // A target whose cost still equals BigNumber.ZERO was never reached and gets 0. Reached
        // targets are contiguous from index 0, so the count is also the number of leading valid
        // entries.
        for(int i = 0; i < upgradeAmountCount; i++)
        {
            if(upgradeCosts[i] == BigNumber.ZERO)
            {
                upgradeAmounts[i] = 0;
            }
            else
            {
                validExtraUpgradeButtons++;
            }
        }

        if(validExtraUpgradeButtons < 1)
        {
            extraUpgradeButtonsContainer.SetActive(false);
        }
        
        for(int i = 0; i < extraUpgradeButtons.Length; i++)
        {
            if(i < validExtraUpgradeButtons)
            {
                // With fewer buttons than valid amounts, the offset skips the smallest ones; e.g.
                // 2 buttons and 3 amounts show 100 and 1000.
                int offset = Mathf.Max(validExtraUpgradeButtons - extraUpgradeButtons.Length, 0);
                extraUpgradeButtons[i].upgradeLevels = upgradeAmounts[i + offset];
                // The jump amount shows the localized max label with its level count; the others
                // show "+" and the count, e.g. +10.
                if(i + offset == extraButtonJumpUpgradeAmount)
                {
                    extraUpgradeButtons[i].UpdateButtonText2(string.Format(Language.Get("ui_textformat_maxincrease",
                                                                                        "Game"), extraUpgradeButtons[i].upgradeLevels));    
                }
                else
                {
                    extraUpgradeButtons[i].UpdateButtonText2("+" + extraUpgradeButtons[i].upgradeLevels);
                }
                BigNumber upgradeCost = upgradeCosts[i + offset];
                extraUpgradeButtons[i].UpdateGoldText(upgradeCost);
                extraUpgradeButtons[i].gameObject.SetActive(true);
            }
            else
            {
                extraUpgradeButtons[i].gameObject.SetActive(false);
            }
        }
    }
    
    private void ListItemClickHandler(tk2dUIItem uiItem)
    {
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.CUSTOM_CREATURE_DETAILS, false);
    }
    
    /// <summary>
    /// The slot argument is not used; any slot's recalculation marks the stat text for redraw.
    /// </summary>
    private void PlayerCreatureSlotStatsRecalculatedHandler(CreatureSlot slot)
    {
        isCreatureStatInfoRequireUpdate = true;
    }
    
    private void PlayerCreatureAverageStatsRecalculatedHandler()
    {
        isAverageStatInfoRequireUpdate = true;
    }

    /// <summary>
    /// The click time is stored after the upgrade, so the extra buttons stay open for another
    /// extraButtonVisibleTime after each purchase.
    /// </summary>
    private void UpgradeButtonClickHandler(tk2dUIItem uiItem)
    {
        UpgradeSystem.UpdatePlayerCreatures(uiItem.GetComponent<UpgradeButton>().upgradeLevels);
        previousUpgradeButtonClickTime = Time.time;
        playerCreatureUpgradeList.PlayCreatureUpgradeEffects();
    }

    /// <summary>
    /// Runs on every displayed-gold change. Button state and extra amounts then follow gold at most
    /// once per frame.
    /// </summary>
    private void PlayerGoldUpdatedHandler()
    {
        isButtonsRequireUpdate = true;
    }

    private void UpgradeButtonLongPressHandler(tk2dUIItem uiItem)
    {  
        // Ignored while the pressed item's SpriteButton is disabled; the same check guards the
        // double click.
        if(uiItem.GetComponent<SpriteButton>().IsEnabled)
        {
            uiItem.Exit();
            uiItem.Release();
            ShowExtraUpgradeButtons();
        }
    }

    private void UpgradeButtonDoubleClickHandler(tk2dUIItem uiItem)
    {
        if(uiItem.GetComponent<SpriteButton>().IsEnabled)
        {
            ShowExtraUpgradeButtons();
        }
    }

    private void ShowExtraUpgradeButtons()
    {
        // Amounts are computed before the container is shown, and the visibility timer starts at
        // the moment of opening.
        UpdateExtraUpgradeButtons();
        extraUpgradeButtonsContainer.SetActive(true);
        previousUpgradeButtonClickTime = Time.time;
    }
    
    /// <summary>
    /// True shows upgrade text, cost and the damage-increase line; false shows unlock text without
    /// cost or that line. The background toggle follows the same flag.
    /// </summary>
    public void SetActive(bool active)
    {
        if(active)
        {
          upgradeButton.ShowUpgradeText();
          upgradeButton.ShowCostText();
          upgradeButton.ShowButtonText2();  
        }
        else
        {
            upgradeButton.ShowUnlockText();
            upgradeButton.HideCostText();
            upgradeButton.HideButtonText2();    
        }
        
        backgroundToggleSprite.IsEnabled = active;
    }
}

/*
 * Runs the ancient bingo popup. It holds a grid of cells built from MonthlySkillManager's monthly
 * bingo card, a bingo button that spends a skill point to activate the next cell, a lootbox that
 * opens earned chests, and an info panel with mini popups. Init wires button and manager events
 * and builds the board; OnPreparePopup refreshes every part before display. Activating a cell
 * saves the game and plays effects; each completed line sends a particle to the lootbox. Opening a
 * chest runs a callback chain of open animation, reward and save, particle and reward effects, and
 * close animation, while isOpeningChest blocks further opens.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class AncientBingoUI : MonoBehaviour
{
    const float BINGO_SPACING = 0f;
    [Header("Alert")]
    public SpriteButton bingoButton;
    public AlphaLoopTween bingoButtonGlowLoop;
    public AlertIcon alertIcon;
    public tk2dTextMesh alertText;
    public AncientJadeLootbox lootbox;
    public SpriteButton backButton;
    public SpriteButton closeButton;
    [Header("Bingo")]
    public Transform bingoBgContainer;
    public GameObject bingoItemPrefab;
    public tk2dSpriteData[] backgroundVariants;
    public UpgradeBingoItemUI finalBingoItem;
    public ParticleExplosionEffect particleExplosionEffect;
    public tk2dTextMesh bingoCountText;  
    public MiniPopupController miniPopupController; 
    [Header("Minipopup Button")]
    public MiniPopupButton bingoPopupBtn;
    public MiniPopupButton lootboxPopupBtn;
    [Header("Info")]
    public ToggleSpriteButton infoButton;
    public GameObject infoContent;
    public tk2dTextMesh infoCooldown;
    [Space(5)]
    public AttributesUI attributesUI;
    
    bool _isEnabled = false;
    bool isInfoContentOpen;
    bool isOpeningChest;

    /// <summary>
    /// Cell views keyed by card index in row-major order, plus the final bingo item under the key
    /// one past the last cell, so keys run from 0 to Count - 1.
    /// </summary>
    Dictionary<int, BingoItemUI> bingoItemUiDict = new Dictionary<int, BingoItemUI>();
    public bool IsEnabled
    {
        get
        {
            return _isEnabled;
        }
        set
        {
            // Changes the object's active state only when the value differs from the stored flag;
            // a SetActive made directly on the gameObject is not reflected in the flag.
            if(value != _isEnabled)
            {
                gameObject.SetActive(value);
                _isEnabled = value;
            }
        }
    }    
    #region Minipopup Handler
    public void OnOverlayClick()
    {
        InfoToggle(false);
    }
    
    public void OnMiniPopupButtonClick()
    {
        CloseInfoContent();
    }
    
    void CloseInfoContent()
    {
        InfoToggle(false);
    }
            
    void InfoButtonClickHandler()
    {
        if(!isInfoContentOpen)
        {
            InfoToggle(true);
        }
        else
        {
            InfoToggle(false);            
        }
    }

    void InfoToggle(bool active)
    {
        infoContent.gameObject.SetActive(active);
        // The info button's toggle sprite is set to the opposite of the panel's open state.
        infoButton.buttonToggleSprite.IsEnabled = !active;
        isInfoContentOpen = active;
    }
    
    /// <summary>
    /// Does nothing when no mini popup controller is assigned.
    /// </summary>
    public void SetMiniPopupOption(bool isEnabled)
    {
        if(miniPopupController != null)
        {
            miniPopupController.IsMiniPopupAllowed = isEnabled;
        }
    }

    void InitPopupButtons()
    {
        bingoPopupBtn.Init(miniPopupController);
        lootboxPopupBtn.Init(miniPopupController);
    }
    
    void ToggleMiniPopup(bool isAtive, MiniPopupButton button)
    {
        button.IsMyPopupEnabled = isAtive;
    }
    #endregion
    #region Popup System   
    public void Init()
    {
        gameObject.SetActive(false);
        IsEnabled = false;
        
        // Skill point changes refresh the bingo alert count while the popup exists.
        MonoSingleton<MonthlySkillManager>.Instance.OnSkillPointsUpdated += UpdateBingoAlertText;
        lootbox.button.OnClick += OnLootBoxClickHandler;
        
        infoButton.OnClick += InfoButtonClickHandler;
        // The info button also closes every mini popup. The back button closes both the info panel
        // and the mini popups, while the close button only closes the info panel.
        infoButton.OnClick += ClosePopup;
        backButton.OnClick += CloseInfoContent;
        backButton.OnClick += ClosePopup;
        closeButton.OnClick += CloseInfoContent;
        
        InfoToggle(false);
        
        GenerateBingoBoard();
        UpdateLootboxUI();
        UpdateBingoBtnUI();
        UpdateContentUI();
        
        InitPopupButtons();
        // The controller is initialized after both popup buttons are bound to it, and any of its
        // button clicks closes the info panel.
        miniPopupController.Init();
        miniPopupController.OnAnyMinipopupButtonClick += OnMiniPopupButtonClick;
        
        lootbox.ToggleEffectOverlay(false);
        
        // The board is rebuilt whenever the manager reports that monthly skills were initialized.
        MonoSingleton<MonthlySkillManager>.Instance.OnMonthlySkillsInit += GenerateBingoBoard;
    }  
    private void ClosePopup()
    {
        miniPopupController.CloseAllPopup();
    }
       
    void ResetControllVariables()
    {
        isOpeningChest = false;
    }
    
    public void OnPreparePopup()
    {      
        UpdateBingoUiStateClean();
        UpdateLootboxUI();
        UpdateBingoBtnUI();
        UpdateFinalBingoItem();
        // Clears isOpeningChest on every prepare, even if a chest sequence is still running.
        ResetControllVariables();
        UpdateContentUI();
        UpdateBingoCount();
    }
    
    void UpdateLootboxUI()
    {
        UpdateLootboxAlertText();
        UpdateLootboxMpoup();
    }
    
    void UpdateBingoBtnUI()
    {
        UpdateBingoAlertText();
        UpdateBingoMPopup();
    }
    
    void UpdateMpopups()
    {
        UpdateBingoMPopup();
        UpdateLootboxMpoup();
    }
    #endregion  
    void UpdateContentUI()
    {
        attributesUI.UpdateItems();
    }
    #region Alert text
    void UpdateLootboxMpoup()
    {
        // The lootbox mini popup is allowed only while no chest is available.
        if(MonoSingleton<MonthlySkillManager>.Instance.ChestsAvailable > 0)
        {
            ToggleMiniPopup(false, lootboxPopupBtn);
        }
        else
        {
            ToggleMiniPopup(true, lootboxPopupBtn);
        }
    }

    void UpdateBingoMPopup()
    {
        // The bingo mini popup is allowed only while no skill points remain.
        if(MonoSingleton<MonthlySkillManager>.Instance.SkillPoints > 0)
        {
            ToggleMiniPopup(false, bingoPopupBtn);
        }
        else
        {
            ToggleMiniPopup(true, bingoPopupBtn);
        }
    }
    
    void UpdateBingoAlertText()
    {
        // Shows the alert icon and glow with the point count while points remain, and hides both
        // at zero.
        if(MonoSingleton<MonthlySkillManager>.Instance.SkillPoints > 0 )
        {
            ToggleBingoAlertIcon(true);  
            alertText.SetText(MonoSingleton<MonthlySkillManager>.Instance.SkillPoints.ToString(), true);  
        }
        else
        {
            ToggleBingoAlertIcon(false);
        }        
    }
    
    void UpdateLootboxAlertText()
    {
        // Same rule for the lootbox: alert and count while chests remain, hidden at zero.
        if(MonoSingleton<MonthlySkillManager>.Instance.ChestsAvailable > 0 )
        {
            lootbox.ToggleAlertIcon(true);
            lootbox.SetAlertText(MonoSingleton<MonthlySkillManager>.Instance.ChestsAvailable.ToString());
        }
        else
        {
            lootbox.ToggleAlertIcon(false);
        }
    }
         
    void ToggleBingoAlertIcon(bool isActive)
    {
        alertIcon.gameObject.SetActiveWithCheck(isActive);
        bingoButtonGlowLoop.gameObject.SetActiveWithCheck(isActive);
    }

    #endregion

    #region Bingo Related
    public void GenerateBingoBoard()
    {
        // Returns without touching the current board when there is no card.
        if(MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard == null)
        {
            return;
        }

        // Both the dictionary and the container's children are cleared, so keys restart at 0 and
        // the Add calls below meet no repeated key.
        bingoItemUiDict.Clear();
        bingoBgContainer.ClearChildren();
        
        const float cellSize = 100;
        const float rows = MonthlySkillManager.BINGO_HEIGHT;
        const float cols = MonthlySkillManager.BINGO_WIDTH;
        float cellWidth = cellSize;
        float cellHeight = cellSize;
        // Centre of the first cell, chosen so the grid's middle sits at the container origin. With
        // 5 columns x = -(100 * 2.5) + 50 = -200, and with 5 rows y = 200. Each later cell steps
        // +100 in x and -100 in y.
        Vector3 firstPosition = new Vector3(-(cellWidth*(cols/2f)) + cellWidth/2f, (cellHeight*(rows/2f))-cellHeight/2f, 0f);
        
        int currentIndex = 0;
        //generate and position
        for(int i=0; i<rows; i++)
        {
            // Swapping the two variants before every row after the first gives a checkerboard. This
            // changes the serialized array itself, so its order after generation depends on how many
            // rows were built.
            if(i > 0)
            {
                tk2dSpriteData temp = backgroundVariants[0];
                backgroundVariants[0] = backgroundVariants[1];
                backgroundVariants[1] = temp;
            }
            
            for(int j=0; j<cols; j++)
            {
                // Column parity picks the variant; together with the swap before each row, side
                // and vertical neighbours never share a background.
                tk2dSpriteData cellBgSpriteData = backgroundVariants[j%2];    
                
                float posX = cellWidth * j;
                float posY = -cellHeight * i;
                
                BingoItemUI bingoItem = Instantiate(bingoItemPrefab, bingoBgContainer).GetComponent<BingoItemUI>();
                // A z of -0.01 places each cell slightly off the container's plane on the negative
                // side.
                Vector3 localPos = new Vector3(firstPosition.x + posX, firstPosition.y + posY, -0.01f);
                bingoItem.transform.localPosition = localPos;
                
                //Background
                var sprite = bingoItem.inactiveBackground;
                sprite.SetSprite(cellBgSpriteData);
                
                // Cells receive the mini popup controller only when one is assigned; the final
                // item below receives it either way.
                if(miniPopupController != null)
                {
                    bingoItem.miniPopupButton.miniPopupController = miniPopupController;
                    bingoItem.miniPopupButton.Init();
                }
                
                // Each cell is bound to the card item at its own index, which is also its
                // dictionary key.
                bingoItem.AssignMonthlySkill(MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard.GetItem(currentIndex));
                bingoItem.Init();
                bingoItemUiDict.Add(currentIndex, bingoItem);
                currentIndex++;
            }            
        }
        
        finalBingoItem.miniPopupButton.miniPopupController = miniPopupController;
        finalBingoItem.miniPopupButton.Init();
        finalBingoItem.Init();
        // The final item's key equals rows * cols, e.g. 25 for a 5 by 5 card.
        bingoItemUiDict.Add(currentIndex, finalBingoItem);
    }
    
    public void UpdateBingoUiState()
    {
        // The first ActivatedSkillsCount entries of the drop set are the unlocked cells; each one
        // the drop set holds is switched on.
        for(int i=0; i< MonoSingleton<MonthlySkillManager>.Instance.ActivatedSkillsCount; i++)
        {
            if(MonoSingleton<MonthlySkillManager>.Instance.IndexDropSet.HasIndex(i))
            {
                bingoItemUiDict[MonoSingleton<MonthlySkillManager>.Instance.IndexDropSet[i]].SwitchBingoUi(BingoItemUI.BingoState.ACTIVE);
            }
        }        
    }
    
    public void UpdateBingoUiStateClean()
    {
        // Relies on keys 0 to Count - 1 with no gaps, as GenerateBingoBoard builds them; with no
        // board built the loop does nothing.
        for(int i=0; i< bingoItemUiDict.Count; i++)
        {
            bingoItemUiDict[i].UpdateUI();
        }  
    }
    
    //####################################### BINGO EVENT HANDLER ###########################################
    
    protected void Awake()
    {
        bingoButton.OnClick += BingoButtonClickHandler;
    }
    
    void BingoButtonClickHandler()
    {
        // Runs before the point check, so the mini popup state reflects the points held before any
        // cell is activated.
        UpdateBingoMPopup();
        if(MonoSingleton<MonthlySkillManager>.Instance.SkillPoints > 0)
        {
            GetNewBingoItem();
        }

        UpdateContentUI();
        MonoSingleton<UIManager>.Instance.ancientScarabButton.UpdateAlertText();
    }
    
    void GetNewBingoItem()
    {
        // The next cell is activated and the game saved at once, before any effect plays.
        MonthlySkillManager.MonthlySkill skill = MonoSingleton<MonthlySkillManager>.Instance.ActivateNextSkill();
        MonoSingleton<GameManager>.Instance.SaveGame(forceSave: true);
        
        // Lines completed by the new cell are read now and used once the fly-in effect ends.
        var completedLines = MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard.GetCompletedLines(skill.ItemIndex);
        NewBingoItemEffect newItemEffect = MonoSingleton<EffectsManager>.Instance.GetSceneEffect(EffectsManager.Effects.NewBingoItem) as NewBingoItemEffect;
        Vector3 itemPosition = bingoItemUiDict[skill.ItemIndex].myTransform.position;
        itemPosition.z -= 0.1f;
        Vector3 fromPosition = bingoButton.transform.position;
        fromPosition.z -= -0.1f;
        newItemEffect.SetBingoItem(skill, itemPosition, fromPosition, MonoSingleton<MonthlySkillManager>.Instance.FinalSkill.UpgradeLevel > 1);
        MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.NewBingoItem, callback: ()=>
        {
            bingoItemUiDict[skill.ItemIndex].UpdateUI();
            UpdateBingoCount();
            
            // With at least one completed line, each line gets its own effect, the bingo sound
            // plays and the final item's appear effect waits 1.5 s instead of 1 s.
            if(completedLines.Length > 0)
            {
            //if new item made a line 
                for(int i=0; i<completedLines.Length; i++)
                {
                    float lineLength = 0;
                    //Effect position
                    Vector3 position = Vector3.zero;
                    Quaternion rotation = Quaternion.identity;
                    // Horizontal and vertical lines pass through the new cell and the container's
                    // centre line with length 590. Diagonals pass through the container centre at
                    // -45 or 45 degrees with length 780.
                    switch(completedLines[i].Axis)
                    {
                        case BingoCard.LineAxis.Horizontal:
                            position = new Vector3(bingoBgContainer.position.x, itemPosition.y, itemPosition.z);
                            rotation = Quaternion.identity;
                            lineLength = 590;
                            break;
                        case BingoCard.LineAxis.Vertical:
                            position = new Vector3(itemPosition.x, bingoBgContainer.position.y, itemPosition.z);
                            rotation = Quaternion.Euler(0, 0, 90);
                            lineLength = 590;
                            break;
                        case BingoCard.LineAxis.DiagonalTopLeft:
                            position = bingoBgContainer.position;
                            rotation = Quaternion.Euler(0, 0, -45);
                            lineLength = 780;
                            break;
                        case BingoCard.LineAxis.DiagonalTopRight:
                            position = bingoBgContainer.position;
                            rotation = Quaternion.Euler(0, 0, 45);
                            lineLength = 780;
                            break;
                    }
                    
                    BingoLineCompleteEffect completedLineEffect = MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.BingoLineComplete, position, rotation, callback: ()=>
                    {
                        // When a line's effect ends, one jade particle flies from the new cell to
                        // the lootbox; when it lands the lootbox alerts refresh and the box
                        // punches in scale.
                        particleExplosionEffect.ParticlePool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("JadeParticle");
                        particleExplosionEffect.explosionForce = 200;
                        particleExplosionEffect.particleAmount = 1;
                        particleExplosionEffect.particleDestination = lootbox.transform;
                        particleExplosionEffect.transform.position = itemPosition;
                        particleExplosionEffect.PlayEffect(callback: ()=>
                        {
                            UpdateLootboxUI();
                            // DOComplete finishes any tween already on the lootbox transform, so
                            // the punches from several lines do not stack on one another.
                            lootbox.transform.DOComplete(true);
                            lootbox.transform.DOPunchScale(Vector3.one * 0.1f, 0.3f, 1, 1);
                        });
                    }) as BingoLineCompleteEffect;

                    completedLineEffect.SetLength(lineLength);
                    
                }
                // Once for all the lines this cell completed. The check inside only passes once the
                // card is full.
                UpdateFinalBingoItem();
                PlayFinalBingoAppearEffect(1.5f);
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.BINGO);
            }
            else
            {            
                UpdateFinalBingoItem();
                PlayFinalBingoAppearEffect(1f);
            }            
        });
    }
  
    void PlayFinalBingoAppearEffect(float waitduration = 1f)
    {
        // Plays only when every card item is active and the final skill's UpgradeLevel is below 1.
        // The icon starts at zero scale. After waitduration the appear effect plays; 0.4 s later
        // the icon grows to full size over 0.2 s while shaking, so with 1.5 s it is full at 2.1 s.
        if(MonoSingleton<MonthlySkillManager>.Instance.ActivatedSkillsCount >= MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard.ItemCount && MonoSingleton<MonthlySkillManager>.Instance.FinalSkill.UpgradeLevel < 1)
        {
            finalBingoItem.inactiveIcon.scale = new Vector3(0, 0, 1);
            Sequence appearSequence = DOTween.Sequence();
            appearSequence.AppendInterval(waitduration)
                 .AppendCallback(()=>{
                     finalBingoItem.appearEffect.Play();
                 })
                 .AppendInterval(0.4f)
                 .Append(finalBingoItem.inactiveIcon.DOToScale(new Vector2(1,1), 0.2f))
                 .Join(finalBingoItem.inactiveIcon.transform.DOShakePosition(0.2f, new Vector3(10, 10, 0)));
            
        }
    }
    #endregion
    void OnLootBoxClickHandler()
    {
        // Blocks a second open while a sequence runs. The flag is cleared after the close
        // animation or by OnPreparePopup.
        if(isOpeningChest)
        {
            return;
        }
        
        if(MonoSingleton<MonthlySkillManager>.Instance.ChestsAvailable > 0)
        {
            isOpeningChest = true;
            OpenChest();
        }
    }
    
    void OpenChest()
    {
        lootbox.button.IsEnabled = false;
        lootbox.ToggleEffectOverlay(true);
        // The alert shows one chest fewer before the manager consumes it in GiveReward, e.g. 3
        // becomes 2 as the animation starts.
        lootbox.SetAlertText((MonoSingleton<MonthlySkillManager>.Instance.ChestsAvailable-1).ToString());
        lootbox.PlayOpenChestEffect(callback: ()=>
        {
            GiveReward();
        });
    }

    void GiveReward()
    {
        // The manager opens the chest, RewardManager grants the reward and the game is saved, all
        // before any effect plays.
        RewardItemData rewardItem = MonoSingleton<MonthlySkillManager>.Instance.OpenChest();
        RewardData claimedReward = MonoSingleton<RewardManager>.Instance.GiveReward(rewardItem);
        MonoSingleton<GameManager>.Instance.SaveGame(forceSave: true);

        // Only gems, gold by monster and relics also raise a displayed total here; other reward
        // types change no displayed counter in this method.
        switch(claimedReward.type)
        {
            case RewardItemData.RewardType.Gem:
                PlayerSystem.Instance.AddDisplayedGems(claimedReward.amount);
                break;
            case RewardItemData.RewardType.GoldByMonster:
                PlayerSystem.Instance.AddDisplayedGold(claimedReward.amount);
                break;
            case RewardItemData.RewardType.Relic:
                PlayerSystem.Instance.AddDisplayedRelics(claimedReward.amount);
                break;
        }
        
        tk2dSpriteData rewardIcon = rewardItem.iconSpriteData;
        BingoChestParticleFlyEffect particalEffect = MonoSingleton<EffectsManager>.Instance.GetSceneEffect(EffectsManager.Effects.BingoChestFly) as BingoChestParticleFlyEffect;
        BingoChestRewardItemEffect rewardEffect = MonoSingleton<EffectsManager>.Instance.GetSceneEffect(EffectsManager.Effects.BingoChestItem) as BingoChestRewardItemEffect;
        
        // Particles start at (0, 300) and end 100 units above the lootbox. The reward effect
        // starts at the same point, shows the icon with a multiplier built from the amount cast to
        // int, and waits 1 s.
        Vector3 particleStartPos = new Vector3(0, 300, particalEffect.transform.position.z);
        Vector3 particleEndPos = lootbox.transform.position;
        particleEndPos.y += 100;
        particalEffect.SetParams(particleStartPos, particleEndPos, 0f);
        rewardEffect.SetParams(particleStartPos, rewardIcon, rewardEffect.GetMultiplyFormat((int)rewardItem.amount));
        rewardEffect.SetDelay(1f);
        
        // The reward effect and the open sound start when the particles end. The chest closes only
        // after the reward effect ends, and the button is re-enabled and the flag cleared only
        // after it has closed.
        particalEffect.PlayEffect(callback:()=>
        {
            rewardEffect.PlayEffect(()=>
            {
                UpdateLootboxUI();
                lootbox.ToggleEffectOverlay(false);
                lootbox.PlayCloseChestEffect(callback: ()=>
                {
                    lootbox.button.IsEnabled = true;
                    isOpeningChest = false;
                });
            });
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.PRIZED_SCARAB_OPEN);
        });
    }

    void UpdateFinalBingoItem()
    {
        // The final item is visible once the active count reaches the card's item count.
        finalBingoItem.gameObject.SetActiveWithCheck(MonoSingleton<MonthlySkillManager>.Instance.ActivatedSkillsCount >= MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard.ItemCount);
    }

    void UpdateBingoCount()
    {
        // Shows active over total, clamped so it never exceeds the total, e.g. 27 active of 25
        // shows 25/25.
        bingoCountText.SetText($"{Mathf.Min(MonoSingleton<MonthlySkillManager>.Instance.ActivatedSkillsCount, MonoSingleton<MonthlySkillManager>.Instance.TotalBingoItems)}/{MonoSingleton<MonthlySkillManager>.Instance.TotalBingoItems}", true);
    }
}

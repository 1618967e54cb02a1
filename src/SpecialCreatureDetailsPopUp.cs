/*
 * Shows the details of one special creature and lets the player pick or buy its skins.
 * SetCreatureSlot must come before showing, because PrepareBeforeShowPopUp and the skin handlers
 * read currentCreatureSlot. While bound, the slot's creature-changed event refreshes the icon and
 * skin buttons. A click on a skin selects it when unlocked, or opens the buy-skin pop-up for it.
 */
using System;
using UnityEngine;

public class SpecialCreatureDetailsPopUp : PopUp
{
    public tk2dTextMesh nameText;
    public tk2dTextMesh descriptionText;

    public tk2dBaseSprite iconSprite;

    public tk2dTextMesh levelText;
    public tk2dTextMesh damageText;
    public tk2dTextMesh spawnRateText;
    public tk2dTextMesh critRateText;
    public tk2dTextMesh critDamageText;
    public tk2dTextMesh dodgeText;
    public tk2dTextMesh speedText;
    public tk2dTextMesh extraInfoText;
    public tk2dTextMesh extraInfoText2;
    public SkinSelectionButton[] skinSelectionButtons;

    public ToggleSprite[] premiumToggleSpriteList;
    private SpecialCreatureSlot currentCreatureSlot;
    /// <summary>
    /// Unsubscribes from the previous slot before binding the new one, so only the current slot can
    /// refresh this pop-up. The slot must be non-null, since it is subscribed at once.
    /// </summary>
    public void SetCreatureSlot(SpecialCreatureSlot slot)
    {
        if(this.currentCreatureSlot != null)
        {
            this.currentCreatureSlot.OnCreatureChanged -= CurrentCreatureSlotCreatureChangedHandler;
        }
        this.currentCreatureSlot = slot;
        this.currentCreatureSlot.OnCreatureChanged  += CurrentCreatureSlotCreatureChangedHandler;
    }

    /// <summary>
    /// Refreshes the icon and skin buttons only. Stat texts are written only in
    /// PrepareBeforeShowPopUp.
    /// </summary>
    private void CurrentCreatureSlotCreatureChangedHandler(CreatureSlot creatureSlot)
    {
        this.iconSprite.SetSprite(this.currentCreatureSlot.CreatureThumbnailSprite);
        this.UpdateSkinSelectionButtons();
    }

    public override bool Init()
    {
        if (base.Init())
        {
            // One handler serves every skin button; it finds the skin from the clicked item.
            for (int i = 0; i < skinSelectionButtons.Length; i++)
            {
                skinSelectionButtons[i].OnClickUIItem += SkinSelectionButtonClickHandler;
            }
            return true;
        }
        return false;
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();

        // Every premium toggle follows the slot's IsPremium flag.
        for(int i=0;i< this.premiumToggleSpriteList.Length;i++)
        {
            this.premiumToggleSpriteList[i].IsEnabled = this.currentCreatureSlot.IsPremium;
        }

        this.iconSprite.SetSprite(this.currentCreatureSlot.CreatureThumbnailSprite);
        this.nameText.SetText(this.currentCreatureSlot.CreatureName);
        this.descriptionText.SetText(this.currentCreatureSlot.CreatureDescription);

        // The damage and spawn-speed formats get the value plus a highlight color code and a white
        // color code as further arguments, so the localized string can color the number.
        this.damageText.SetText(string.Format(Language.Get("ui_textformat_damage_colored", "Game"), NumberUtils.ToGameDisplayString(this.currentCreatureSlot.FinalDamage), MonoSingleton<ColorSettingManager>.Instance.uiQueenDPSToDmgColor.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));
        this.spawnRateText.SetText(string.Format(Language.Get("ui_textformat_spawnspeed_colored", "Game"), this.currentCreatureSlot.FinalSpawnInterval, MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));
        // Chance values are printed as they are, with a percent sign: a FinalCriticalChance of 5
        // gives "5%". The critical multiplier 1.5 gives "x1.5".
        string format = "{0}%";
        this.critRateText.SetText(string.Format(format, this.currentCreatureSlot.FinalCriticalChance));
        this.critDamageText.SetText(string.Format("x{0}", this.currentCreatureSlot.FinalCriticalDamageMultiplier));
        this.dodgeText.SetText(string.Format(format, this.currentCreatureSlot.FinalDodgeChance));
        // Speed is rounded to a whole number before display, e.g. 3.6 shows as "4".
        this.speedText.SetText(Mathf.RoundToInt(this.currentCreatureSlot.FinalSpeed).ToString());
        this.extraInfoText.SetText(this.currentCreatureSlot.ExtraInfo1);

        this.UpdateSkinSelectionButtons();
    }

    private void SkinSelectionButtonClickHandler(tk2dUIItem uiItem)
    {
        // The clicked item must carry a SkinSelectionButton; its current skin data decides what
        // the click does.
        CreatureSkinData skinData = uiItem.GetComponent<SkinSelectionButton>().CurrentSkinData;
        if (this.currentCreatureSlot.UnlockedSkins.Contains(skinData.name))
        {
            this.currentCreatureSlot.SelectSkin(skinData.name);
        }
        else
        {
            // The buy pop-up is given the slot and skin before it is shown, so it opens on the
            // skin that was clicked.
            BuySkinPopUp buySkinPopUp = MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.BUY_SKIN) as BuySkinPopUp;
            buySkinPopUp.SetSkin(this.currentCreatureSlot, skinData);
            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.BUY_SKIN);
        }
    }

    /// <summary>
    /// Button i shows the creature's i-th skin. Example: with three skins and four buttons, buttons
    /// 0-2 get data and button 3 is disabled and cleared. Unlocked skins hide the price and
    /// highlight only the selected one. Locked skins for sale always show a price.
    /// </summary>
    public void UpdateSkinSelectionButtons()
    {
        for (int i = 0; i < skinSelectionButtons.Length; i++)
        {
            if (this.currentCreatureSlot.BaseSetting.skinDataList.HasIndex(i))
            {
                skinSelectionButtons[i].AssignSkinData(this.currentCreatureSlot.BaseSetting.skinDataList[i]);
                skinSelectionButtons[i].IsEnabled = true;
                if (this.currentCreatureSlot.UnlockedSkins.Contains(skinSelectionButtons[i].CurrentSkinData.name))
                {
                    skinSelectionButtons[i].ToggleUnlocked(true);
                    skinSelectionButtons[i].TogglePrice(false);
                    if (skinSelectionButtons[i].CurrentSkinData.name == this.currentCreatureSlot.SelectedSkin)
                    {
                        skinSelectionButtons[i].ToggleSelectedHighlight(true);
                    }
                    else
                    {
                        skinSelectionButtons[i].ToggleSelectedHighlight(false);
                    }
                }
                else
                {
                    skinSelectionButtons[i].ToggleUnlocked(false);
                    skinSelectionButtons[i].ToggleSelectedHighlight(false);
                    if (skinSelectionButtons[i].CurrentSkinData.isNotForSale)
                    {
                        // A not-for-sale skin shows a price online only if it has an event code,
                        // is not reserved, and its event is neither active nor in the future. That
                        // event code is then added to the for-sale cache.
                        if (NetworkUtils.IsConnectionReachable() && !string.IsNullOrEmpty(skinSelectionButtons[i].CurrentSkinData.eventCode) && !skinSelectionButtons[i].CurrentSkinData.isReserved && !MonoSingleton<EventsManager>.Instance.CheckIsEventActive(skinSelectionButtons[i].CurrentSkinData.eventCode) && !MonoSingleton<EventsManager>.Instance.CheckIsEventFromTheFuture(skinSelectionButtons[i].CurrentSkinData.eventCode))
                        {
                            skinSelectionButtons[i].TogglePrice(true);
                            MonoSingleton<CustomCreatureManager>.Instance.AddForSaleSkinCache(skinSelectionButtons[i].CurrentSkinData.eventCode);
                            DebugEx.EditorLogFormat("Added Skin cache : {0}", skinSelectionButtons[i].CurrentSkinData.eventCode);
                        }
                        else if (!NetworkUtils.IsConnectionReachable() && MonoSingleton<CustomCreatureManager>.Instance.SkinCacheDict != null)
                        {
                            string codeSkin = skinSelectionButtons[i].CurrentSkinData.eventCode;
                            if (MonoSingleton<CustomCreatureManager>.Instance.SkinCacheDict.ContainsKey(codeSkin) && !MonoSingleton<CustomCreatureManager>.Instance.SkinCacheDict[codeSkin].isNotForSale)
                            {
                                skinSelectionButtons[i].TogglePrice(true);
                            }
                            else
                            {
                                skinSelectionButtons[i].TogglePrice(false);
                            }
                        }
                        else
                        {
                            skinSelectionButtons[i].TogglePrice(false);
                        }
                    }
                    else
                    {
                        skinSelectionButtons[i].TogglePrice(true);
                    }
                }
            }
            else
            {
                skinSelectionButtons[i].ToggleUnlocked(false);
                skinSelectionButtons[i].ToggleSelectedHighlight(false);
                skinSelectionButtons[i].TogglePrice(false);
                skinSelectionButtons[i].IsEnabled = false;
            }
        }
    }
}

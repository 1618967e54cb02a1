/*
 * Drives the settings pop-up: BGM and SFX volume sliders, account login and linking through
 * Facebook and a game service, and a read-only player name and user ID with a copy button. Init
 * wires every widget event once. PrepareBeforeShowPopUp then refreshes button labels, version,
 * name and user ID each time the pop-up opens. Login and link requests go to CloudSaveManager
 * behind a processing overlay, and their completion callbacks hide it, refresh the labels or show
 * a result pop-up. When the game service or Facebook account belongs to a different cloud user,
 * the code logs out, logs into that account, clears local save data and asks for a restart.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopUp : PopUp
{
    public tk2dUIScrollbar bgmVolumeSlider;
    public tk2dUIScrollbar sfxVolumeSlider;
    public LoginButton[] gameServiceLoginButtons;
    public LoginButton facebookLoginButton;
    public tk2dTextMesh versionLabel;
    public tk2dTextMesh userIdText;

    public Text playerNameText;
    public SpriteButton changePlayerNameButton;
    public ThreeModeSpriteButton copyUserIdButton;
    public NotificationUI notificationUI;
    
    /// <summary>
    /// Runs the setup only when the base Init succeeds, and returns the base result so callers can
    /// tell whether it ran.
    /// </summary>
    public override bool Init()
    {
        if(base.Init())
        {
            // Slider positions are loaded from AudioManager here only. Later volume changes made
            // elsewhere show up only after the next Init.
            this.UpdateSlider();
            
            // Dragging applies the volume at once. Releasing either the thumb or the bar is what
            // writes the setting through SliderReleased, so a drag writes once instead of on every
            // scroll step.
            this.bgmVolumeSlider.OnScroll           += BgmVolumeSliderChanged;
            this.sfxVolumeSlider.OnScroll           += SfxVolumeSliderChanged;
            this.bgmVolumeSlider.thumbBtn.OnRelease += this.SliderReleased;
            this.bgmVolumeSlider.barUIItem.OnRelease+= this.SliderReleased;
            this.sfxVolumeSlider.thumbBtn.OnRelease += this.SliderReleased;
            this.sfxVolumeSlider.barUIItem.OnRelease+= this.SliderReleased;


            // Every game service button shares one handler, so the pop-up behaves the same
            // whichever of them is pressed.
            for(int i=0;i< this.gameServiceLoginButtons.Length;i++)
			{
				gameServiceLoginButtons[i].OnClick += this.GameServiceLoginButtonClickHandler;
			}
            this.facebookLoginButton.OnClick += this.FacebookLoginButtonClickHandler;


            this.changePlayerNameButton.OnClick += this.ChangePlayerNameButtonClickHandler;
            this.copyUserIdButton.OnClick       += this.CopyUserIdButtonClickHandler;
            notificationUI.Init();

            // The name label follows renames made from the change-name pop-up while this pop-up is
            // open.
            PlayerSystem.Instance.OnNameChanged += PlayerSystemNameChangedHandler;


            return true;
        }
        return false;
    }

    /// <summary>
    /// The copy button's mode is set by UpdateUserID: Enabled when logged in, Disabled otherwise.
    /// The first press moves Enabled to AlternateEnabled, which lasts until the next UpdateUserID.
    /// </summary>
    private void CopyUserIdButtonClickHandler()
    {
        if(this.copyUserIdButton.ButtonMode == ThreeModeSprite.Mode.Enabled)
        {
            this.copyUserIdButton.ButtonMode = ThreeModeSprite.Mode.AlternateEnabled;
        }

        // A Disabled button copies nothing. When enabled but no longer logged in, an empty string
        // is copied instead of a stale ID.
        if(this.copyUserIdButton.ButtonMode != ThreeModeSprite.Mode.Disabled)
        {
            if (CloudSaveManager.Instance.IsUserLoggedIn)
            {
                UniPasteBoard.SetClipBoardString(CloudSaveManager.Instance.UserId);
            }
            else
            {
                UniPasteBoard.SetClipBoardString(string.Empty);
            }
        }
    }

    private void ChangePlayerNameButtonClickHandler()
    {
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.CHANGE_NAME);
    }

    private void PlayerSystemNameChangedHandler()
    {
        this.UpdatePlayerName();
    }

    /// <summary>
    /// Callers need a parameterless handler; the real logic lives in GameServiceLoginButtonClicked.
    /// </summary>
    private void GameServiceLoginButtonClickHandler()
    {
        GameServiceLoginButtonClicked();
    }

    /// <summary>
    /// Picks one of four paths from two flags. If the cloud user has no game service link: log in
    /// via the game service when logged out, else link the current user. If a link exists, the
    /// outcome depends on whether GameAgent is signed in and with which account.
    /// </summary>
    private void GameServiceLoginButtonClicked()
    {
        // Both unlinked paths show the overlay first; LoginCompleteCallback or
        // GameServiceLinkCompleteCallback hides it.
        if (!CloudSaveManager.Instance.IsUserGameServiceLinked)
        {
            if (!CloudSaveManager.Instance.IsUserLoggedIn)
            {
                MonoSingleton<UIManager>.Instance.ShowProcessingOverlay();
                CloudSaveManager.Instance.LoginWithGameService(LoginCompleteCallback);
            }
            else
            {
                MonoSingleton<UIManager>.Instance.ShowProcessingOverlay();
                CloudSaveManager.Instance.LinkWithGameService(GameServiceLinkCompleteCallback);
            }
        }
        else
        {
            if(GameAgent.Instance.isLogined())
            {
                // Same account as the stored link: nothing to switch. Only a missing CloudSaveId
                // is filled from the cloud username, with no overlay or label refresh.
                if(GameAgent.Instance.getAccountId() == CloudSaveManager.Instance.UserGameServiceId)
                {
                    if(string.IsNullOrEmpty(PlayerSystem.Instance.CloudSaveId))
                    {
                        PlayerSystem.Instance.CloudSaveId = CloudSaveManager.Instance.Username;
                    }
                }
                else
                {
                    // Cloud save is switched off before logout so nothing syncs from the old
                    // account during the switch; a failed logout puts it back as it was.
                    bool wasCloudSaveEnabled = CloudSaveManager.Instance.IsCloudSaveEnabled;
                    CloudSaveManager.Instance.IsCloudSaveEnabled = false;
                    MonoSingleton<UIManager>.Instance.ShowProcessingOverlay();
                    CloudSaveManager.Instance.Logout((CloudSaveManager.CloudResult logoutResult) =>
                    {
                        if(logoutResult == CloudSaveManager.CloudResult.SUCCESS)
                        {
                            // Logging in with the signed-in game service account replaces the
                            // current cloud user. If this login fails, cloud save is left switched
                            // off, because only the logout failure branches restore the saved
                            // flag.
                            CloudSaveManager.Instance.LoginWithGameService((CloudSaveManager.CloudResult loginResult) =>
                            {
                                if(loginResult == CloudSaveManager.CloudResult.SUCCESS || loginResult == CloudSaveManager.CloudResult.REQUIRE_RESTART)
                                {
                                    // Saving is turned off before the local data is cleared, so
                                    // nothing is written back from the old account before the
                                    // restart pop-up.
                                    SaveGameSystem.Instance.IsSaveEnabled = false;
                                    SaveGameSystem.Instance.ClearSaveData();
                                    MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                                    MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.RESTART);
                                }
                                else if(loginResult == CloudSaveManager.CloudResult.NO_INTERNET)
                                {
                                    MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                                    MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
                                }
                                else
                                {
                                    MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                                    MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR);
                                }
                            });
                        }
                        else if(logoutResult == CloudSaveManager.CloudResult.NO_INTERNET)
                        {
                            CloudSaveManager.Instance.IsCloudSaveEnabled = wasCloudSaveEnabled;
                            MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
                        }
                        else
                        {
                            CloudSaveManager.Instance.IsCloudSaveEnabled = wasCloudSaveEnabled;
                            MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR);
                        }

                    });
                }
            }
            else
            {
                MonoSingleton<UIManager>.Instance.ShowProcessingOverlay();
                CloudSaveManager.Instance.LinkWithGameService(GameServiceLinkCompleteCallback);
            }
            
        }
    }
    /// <summary>
    /// Logged out: Facebook login, finished by LoginCompleteCallback. Logged in but not linked:
    /// Facebook is linked to the current cloud user. Logged in and already linked: the press does
    /// nothing, and UpdateButtons has disabled the button in that state.
    /// </summary>
    private void FacebookLoginButtonClickHandler()
    {
        if (!CloudSaveManager.Instance.IsUserLoggedIn)
        {
            
            UIManager.Instance.ShowProcessingOverlay();
            CloudSaveManager.Instance.LoginWithFacebook(LoginCompleteCallback);
        }
        else
        {
            if (!CloudSaveManager.Instance.IsUserFacebookLinked)
            {
                UIManager.Instance.ShowProcessingOverlay();
                CloudSaveManager.Instance.LinkWithFacebook(delegate (CloudSaveManager.CloudResult linkResult)
                {
                    // The overlay is hidden before branching. The account-switch branch below
                    // shows it again for its own logout and login calls.
                    UIManager.Instance.HideProcessingOverlay();
                    if (linkResult == CloudSaveManager.CloudResult.SUCCESS)
                    {
                        this.UpdateButtons();
                        UpdateUserID();
                    }
                    else if (linkResult == CloudSaveManager.CloudResult.REQUIRE_RESTART)
                    {
                        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.RESTART);
                    }
                    else if (linkResult == CloudSaveManager.CloudResult.ACCOUNT_ALREADY_LINKED)
                    {
                        // The Facebook account already belongs to another cloud user. If a game
                        // service account is signed in, switching would drop it, so an error
                        // pop-up is shown instead. Otherwise the user is moved to the Facebook
                        // account with the same logout-login-clear-restart flow as the game
                        // service switch.
                        if(GameAgent.Instance.isLogined() && GameAgent.Instance.getAccountId() != string.Empty)
                        {
                            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.LOGIN_EXIST_ERROR);
                        }
                        else
                        {
                            MonoSingleton<UIManager>.Instance.ShowProcessingOverlay();
                            bool wasCloudSaveEnabled = CloudSaveManager.Instance.IsCloudSaveEnabled;
                            // Cloud save is turned off before logout for the same reason as in the
                            // game service switch, and is restored only if the logout fails.
                            CloudSaveManager.Instance.IsCloudSaveEnabled = false;
                            CloudSaveManager.Instance.Logout((CloudSaveManager.CloudResult logoutResult) =>
                            {
                                if(logoutResult == CloudSaveManager.CloudResult.SUCCESS)
                                {
                                    CloudSaveManager.Instance.LoginWithFacebook((CloudSaveManager.CloudResult loginResult) =>
                                    {
                                        if(loginResult == CloudSaveManager.CloudResult.SUCCESS || loginResult == CloudSaveManager.CloudResult.REQUIRE_RESTART)
                                        {
                                            SaveGameSystem.Instance.IsSaveEnabled = false;
                                            SaveGameSystem.Instance.ClearSaveData();
                                            MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                                            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.RESTART);
                                        }
                                        else if(loginResult == CloudSaveManager.CloudResult.NO_INTERNET)
                                        {
                                            MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                                            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
                                        }
                                        else
                                        {
                                            MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                                            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR);
                                        }
                                    });
                                }
                                else if(logoutResult == CloudSaveManager.CloudResult.NO_INTERNET)
                                {
                                    CloudSaveManager.Instance.IsCloudSaveEnabled = wasCloudSaveEnabled;
                                    MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                                    MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
                                }
                                else
                                {
                                    CloudSaveManager.Instance.IsCloudSaveEnabled = wasCloudSaveEnabled;
                                    MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                                    MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR);
                                }
                            });
                        }
                    }
                    else if (linkResult == CloudSaveManager.CloudResult.NO_INTERNET)
                    {
                        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
                    }
                    else
                    {
                        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Slider Value is passed through unchanged, so the volume uses the scrollbar's own range.
    /// </summary>
    private void BgmVolumeSliderChanged(tk2dUIScrollbar slider)
    {
        AudioManager.Instance.SetBGMVolume(slider.Value);
    }
    private void SfxVolumeSliderChanged(tk2dUIScrollbar slider)
    {
        AudioManager.Instance.SetSFXVolume(slider.Value);
    }

    /// <summary>
    /// Both sliders and both parts of each share this, so releasing any of them saves both volumes
    /// together.
    /// </summary>
    private void SliderReleased()
    {
        AudioManager.Instance.SaveSetting();
    }

    private void UpdateSlider()
    {
        this.bgmVolumeSlider.Value = AudioManager.Instance.m_bgmVolume;
        this.sfxVolumeSlider.Value = AudioManager.Instance.m_sfxVolume;
    }

    /// <summary>
    /// The base always receives false, whatever isSilent the caller passes.
    /// </summary>
    public override void HidePopUp(bool isSilent = false)
    {
        base.HidePopUp(false);
    }

    /// <summary>
    /// Runs on every show, so labels reflect the current login state even if it changed while the
    /// pop-up was closed.
    /// </summary>
    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        this.UpdateButtons();
        this.versionLabel.SetText(GameVersion.Instance.GetVersionString());
        UpdatePlayerName();
        UpdateUserID();

        // NotificationUI is refreshed only when one is assigned.
        if (this.notificationUI != null)
        {
            this.notificationUI.UpdateUI();
        }
        
    }

    /// <summary>
    /// Both branches use the same localized format, filling it with the cloud user ID or "-". The
    /// copy button mode set here gates CopyUserIdButtonClickHandler.
    /// </summary>
    public void UpdateUserID()
    {
        if(CloudSaveManager.Instance.IsUserLoggedIn)
        {
            this.userIdText.SetText(string.Format(Language.Get("ui_textformat_userid", "Game"), CloudSaveManager.Instance.UserId));
            copyUserIdButton.ButtonMode = ThreeModeSprite.Mode.Enabled;
        }
        else
        {
            this.userIdText.SetText(string.Format(Language.Get("ui_textformat_userid", "Game"), "-"));
            copyUserIdButton.ButtonMode = ThreeModeSprite.Mode.Disabled;
        }
    }

    /// <summary>
    /// Logged out: every button is enabled with the login label. Logged in: the Facebook button
    /// shows logged-in and is disabled once linked, else it offers to link.
    /// </summary>
    public void UpdateButtons()
    {
        if (CloudSaveManager.Instance.IsUserLoggedIn)
        {
            if (CloudSaveManager.Instance.IsUserFacebookLinked)
            {
                this.facebookLoginButton.IsEnabled = false;
                this.facebookLoginButton.UpdateText(Language.Get("ui_text_loggedin", "Game"));
            }
            else
            {
                this.facebookLoginButton.IsEnabled = true;
                this.facebookLoginButton.UpdateText(Language.Get("ui_text_link", "Game"));
            }

            // Game service buttons count as logged in only when all of these hold: a link is
            // recorded, GameAgent is signed in, and its account ID is non-empty and equals the
            // linked ID. Example: linked ID "A" while GameAgent is signed in as "B" still shows
            // Link, and pressing it takes the account-switch path.
            if (CloudSaveManager.Instance.IsUserGameServiceLinked && GameAgent.Instance.isLogined()
                && GameAgent.Instance.getAccountId() == CloudSaveManager.Instance.UserGameServiceId && GameAgent.Instance.getAccountId() != string.Empty)
            {

                for(int i=0;i< gameServiceLoginButtons.Length;i++)
				{
					gameServiceLoginButtons[i].IsEnabled = false;
					gameServiceLoginButtons[i].UpdateText(Language.Get("ui_text_loggedin", "Game"));
				}
            }
            else
            {
				for(int i=0;i< gameServiceLoginButtons.Length;i++)
				{
					gameServiceLoginButtons[i].IsEnabled = true;
					gameServiceLoginButtons[i].UpdateText(Language.Get("ui_text_link", "Game"));
				}
            }
        }
        else
        {
            this.facebookLoginButton.IsEnabled = true;
            this.facebookLoginButton.UpdateText(Language.Get("ui_text_login", "Game"));
			for(int i=0;i< gameServiceLoginButtons.Length;i++)
			{
				gameServiceLoginButtons[i].IsEnabled = true;
				gameServiceLoginButtons[i].UpdateText(Language.Get("ui_text_login", "Game"));
			}
        }
    }

    

    /// <summary>
    /// Shared by the Facebook and game service login requests. REQUIRE_RESTART counts as a
    /// successful login: labels refresh and cloud save is turned on, then the restart pop-up
    /// follows. Any other result leaves the cloud save flag as it was.
    /// </summary>
    private void LoginCompleteCallback(CloudSaveManager.CloudResult result)
    {
        MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
        if (result == CloudSaveManager.CloudResult.SUCCESS || result == CloudSaveManager.CloudResult.REQUIRE_RESTART)
        {
            this.UpdateButtons();
            UpdateUserID();
            CloudSaveManager.Instance.IsCloudSaveEnabled = true;
            if (result == CloudSaveManager.CloudResult.REQUIRE_RESTART)
            {
                MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.RESTART);
            }
        }
        else if (result == CloudSaveManager.CloudResult.NO_INTERNET)
        {
            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
        }
        else
        {
            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR);
        }
    }
    /// <summary>
    /// Finishes a game service link started from either unlinked branch. ACCOUNT_ALREADY_LINKED
    /// always switches to the account that owns the game service, with no GameAgent check as the
    /// Facebook path has, and shows the overlay again because it was hidden above.
    /// </summary>
    void GameServiceLinkCompleteCallback(CloudSaveManager.CloudResult linkResult)
    {
        MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
        if (linkResult == CloudSaveManager.CloudResult.SUCCESS)
        {
            this.UpdateButtons();
            UpdateUserID();
        }
        else if (linkResult == CloudSaveManager.CloudResult.REQUIRE_RESTART)
        {
            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.RESTART);
        }
        else if (linkResult == CloudSaveManager.CloudResult.ACCOUNT_ALREADY_LINKED)
        {
            MonoSingleton<UIManager>.Instance.ShowProcessingOverlay();
            bool wasCloudSaveEnabled = CloudSaveManager.Instance.IsCloudSaveEnabled;
            // The pre-logout flag is kept so that a failed logout leaves cloud save as it was; a
            // failed login afterwards does not restore it.
            CloudSaveManager.Instance.IsCloudSaveEnabled = false;
            CloudSaveManager.Instance.Logout((CloudSaveManager.CloudResult logoutResult) =>
            {
                if (logoutResult == CloudSaveManager.CloudResult.SUCCESS)
                {
                    CloudSaveManager.Instance.LoginWithGameService((CloudSaveManager.CloudResult loginResult) =>
                    {
                        if (loginResult == CloudSaveManager.CloudResult.SUCCESS || loginResult == CloudSaveManager.CloudResult.REQUIRE_RESTART)
                        {
                            SaveGameSystem.Instance.IsSaveEnabled = false;
                            SaveGameSystem.Instance.ClearSaveData();
                            MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.RESTART);
                        }
                        else if (loginResult == CloudSaveManager.CloudResult.NO_INTERNET)
                        {
                            MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
                        }
                        else
                        {
                            MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR);
                        }
                    });
                }
                else if (logoutResult == CloudSaveManager.CloudResult.NO_INTERNET)
                {
                    CloudSaveManager.Instance.IsCloudSaveEnabled = wasCloudSaveEnabled;
                    MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                    MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
                }
                else
                {
                    CloudSaveManager.Instance.IsCloudSaveEnabled = wasCloudSaveEnabled;
                    MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
                    MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR);
                }
            });
        }
        else if (linkResult == CloudSaveManager.CloudResult.NO_INTERNET)
        {
            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
        }
        else
        {
            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR);
        }
    }
    

    /// <summary>
    /// Called on every show and from the name-changed event, so the label follows PlayerSystem.
    /// </summary>
    public void UpdatePlayerName()
    {
        this.playerNameText.text = PlayerSystem.Instance.Name;
    }
}

/*
 * Drives the settings pop-up with Game.Do text commands that scroll, release, click, pick the
 * Facebook or device account, or go offline, then checks volumes, sign-in, copying the user id and
 * account switching. Show starts the game and opens the pop-up; ShowWithFirstAccount then signs in
 * with both accounts. Tests reuse the returned folder with Game.Restart to check what persists.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsPopUpTests
{
    /// <summary>
    /// The trailing slash lets control names be appended directly.
    /// </summary>
    const string Settings = "UI/PopUps/Settings/";

    static string Show()
    {
        string folder = Game.Start();
        Game.Do("call UI/PopUps/Settings ShowPopUp");
        return folder;
    }

    // A first account holding both the device account g1 and the Facebook account fb1.
    static string ShowWithFirstAccount()
    {
        string folder = Show();
        // Facebook is signed in first and the device account second, so both land on one user; a
        // later test expects that user to still carry g1.
        Game.Do("facebook-account fb1", "click " + Settings + "FacebookButton", "device-account g1", "click " + Settings + "GameServiceButton");
        return folder;
    }

    [Fact]
    public void VolumesSignInCopyAndLinkWork()
    {
        string folder = Show();
        Assert.Equal("v1.0.0", Game.Text(Settings + "Version"));
        Assert.Equal("Player", Game.Get<UnityEngine.UI.Text>(Settings + "PlayerName").text);
        // Scrolling changes the live BGM volume at once, but PlayerPrefs keeps its default of 1
        // until the thumb is released, and only then stores 0.3.
        Game.Do("scroll " + Settings + "BGM 0.3");
        Assert.Equal(0.3f, MonoSingleton<AudioManager>.Instance.m_bgmVolume);
        Assert.Equal(1f, PlayerPrefs.GetFloat("BGMVolume", 1f));
        Game.Do("release " + Settings + "BGM/Thumb");
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("BGMVolume", 1f));

        Game.Do("facebook-account fb1", "click " + Settings + "FacebookButton");
        Assert.True(CloudSaveManager.Instance.IsUserLoggedIn);
        Assert.Equal("User ID: " + CloudSaveManager.Instance.UserId, Game.Text(Settings + "UserId"));
        Assert.Equal("Logged in", Game.Text(Settings + "FacebookButton/Text"));
        Game.Do("click " + Settings + "CopyUserIdButton");
        Assert.Equal(CloudSaveManager.Instance.UserId, UniPasteBoard.GetClipBoardString());

        Game.Do("device-account g1", "click " + Settings + "GameServiceButton");
        Assert.Equal("Logged in", Game.Text(Settings + "GameServiceButton/Text"));
        // After device sign-in the button is disabled and the processing overlay must be gone.
        Assert.False(Game.Get<SpriteButton>(Settings + "GameServiceButton").IsEnabled);
        Assert.False(Game.Shown("UI/ProcessingOverlay"));

        // The restart checks that the slider value and the login both persisted.
        Game.Restart(folder);
        Game.Do("call UI/PopUps/Settings ShowPopUp");
        Assert.Equal(0.3f, Game.Get<tk2dUIScrollbar>(Settings + "BGM").Value);
        Assert.True(CloudSaveManager.Instance.IsUserLoggedIn);
    }

    [Fact]
    public void AFacebookAccountHeldElsewhereIsRefusedWhileTheDeviceIsSignedInElseSwitchedTo()
    {
        string folder = ShowWithFirstAccount();
        // Logging out and restarting leaves the device free, so signing in with g2 makes a second
        // user that does not hold fb1.
        CloudSaveManager.Instance.Logout(result => { });
        Game.Restart(folder);
        Game.Do("call UI/PopUps/Settings ShowPopUp", "device-account g2", "click " + Settings + "GameServiceButton", "facebook-account fb1", "click " + Settings + "FacebookButton");
        // fb1 belongs to the first user while the device is signed in as the second, so the login
        // is refused and saving keeps working.
        Assert.True(Game.Shown("UI/PopUps/LOGIN_EXIST_ERROR"));
        Assert.False(Game.Shown("UI/PopUps/RESTART"));
        Assert.True(SaveGameSystem.Instance.IsSaveEnabled);
        MonoSingleton<GameManager>.Instance.SaveGame(true);
        Assert.True(File.Exists(Path.Combine(folder, "save.json")));

        // With no device account the same Facebook click switches to the first user: the restart
        // pop-up shows, saving stops and the local save file is removed.
        Game.Do("device-account none", "click " + Settings + "FacebookButton");
        Assert.True(Game.Shown("UI/PopUps/RESTART"));
        Assert.False(SaveGameSystem.Instance.IsSaveEnabled);
        Assert.False(File.Exists(Path.Combine(folder, "save.json")));
        Assert.True(CloudSaveManager.Instance.IsUserFacebookLinked);
        Assert.Equal("g1", CloudSaveManager.Instance.UserGameServiceId);
    }

    [Fact]
    public void AnotherDeviceAccountSwitchesAccountsKeptAfterTheRestart()
    {
        string folder = ShowWithFirstAccount();
        string first = CloudSaveManager.Instance.UserId;
        // The save is written first, so its removal or survival depends only on the switch that
        // follows.
        MonoSingleton<GameManager>.Instance.SaveGame(true);
        // g3 is unknown, so signing in with it switches to a new user id and asks for a restart.
        Game.Do("device-account g3", "call UI/PopUps/Settings ShowPopUp", "click " + Settings + "GameServiceButton");

        Assert.True(Game.Shown("UI/PopUps/RESTART"));
        Assert.False(SaveGameSystem.Instance.IsSaveEnabled);
        Assert.NotEqual(first, CloudSaveManager.Instance.UserId);
        Assert.Equal("g3", CloudSaveManager.Instance.UserGameServiceId);

        string second = CloudSaveManager.Instance.UserId;
        Game.Restart(folder);
        // The device account must be picked again after the restart for the pop-up to show the
        // second user as logged in.
        Game.Do("device-account g3", "call UI/PopUps/Settings ShowPopUp");
        Assert.Equal("User ID: " + second, Game.Text(Settings + "UserId"));
        Assert.Equal("Logged in", Game.Text(Settings + "GameServiceButton/Text"));
    }

    [Fact]
    public void NoInternetAsksForIt()
    {
        Show();
        // Offline sign-in asks for internet, stays logged out and leaves no overlay behind.
        Game.Do("offline", "device-account g1", "click " + Settings + "GameServiceButton");
        Assert.True(Game.Shown("UI/PopUps/INTERNET_REQUIRED"));
        Assert.False(CloudSaveManager.Instance.IsUserLoggedIn);
        Assert.False(Game.Shown("UI/ProcessingOverlay"));
    }

    [Fact]
    public void CopyWhileLoggedOutIsDisabled()
    {
        Show();
        // Seeding the clipboard lets the unchanged value show that the copy did nothing.
        UniPasteBoard.SetClipBoardString("before");
        Game.Do("click " + Settings + "CopyUserIdButton");
        Assert.Equal("User ID: -", Game.Text(Settings + "UserId"));
        Assert.Equal(ThreeModeSprite.Mode.Disabled, Game.Get<ThreeModeSpriteButton>(Settings + "CopyUserIdButton").ButtonMode);
        Assert.Equal("before", UniPasteBoard.GetClipBoardString());
    }
}

using UnityEngine;

/// <summary>
/// One toggle that turns notifications on or off, kept in PlayerPrefs.
/// </summary>
public class NotificationUI : MonoBehaviour
{
    public ToggleSpriteButton notificationToggle;

    private bool IsNotificationOn { get { return PlayerPrefs.GetInt("Notification", 1) == 1; } }

    public void Init()
    {
        notificationToggle.OnClick += NotificationToggleClickHandler;
    }

    private void NotificationToggleClickHandler()
    {
        PlayerPrefs.SetInt("Notification", IsNotificationOn ? 0 : 1);
        UpdateUI();
    }

    public void UpdateUI()
    {
        notificationToggle.buttonToggleSprite.IsEnabled = IsNotificationOn;
    }
}

/*
 * Buttons register themselves here. A click closes every registered popup, then reopens the
 * clicked one only if it was closed and is enabled, so clicking the same button toggles its popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps at most one mini popup open among its buttons.
/// </summary>
public class MiniPopupController : MonoBehaviour
{
    public event Action OnAnyMinipopupButtonClick;

    private List<MiniPopupButton> buttons = new List<MiniPopupButton>();

    public bool IsMiniPopupAllowed { get; set; } = true;

    public void Init()
    {
        CloseAllPopup();
    }

    public void Register(MiniPopupButton button)
    {
        // Buttons that Unity has destroyed compare equal to null, and they are dropped before the
        // duplicate check.
        buttons.RemoveAll(b => b == null);
        if (!buttons.Contains(button))
        {
            buttons.Add(button);
        }
    }

    public void ButtonClicked(MiniPopupButton button)
    {
        if (!IsMiniPopupAllowed)
        {
            return;
        }
        // This has to be read before CloseAllPopup, which would otherwise make every popup look
        // closed.
        bool isShown = button.IsMyPopupEnabled && !button.popup.activeSelf;
        CloseAllPopup();
        button.popup.SetActive(isShown);
        // Raised on every allowed click, whether the popup opened or closed.
        if (OnAnyMinipopupButtonClick != null)
        {
            OnAnyMinipopupButtonClick();
        }
    }

    public void CloseAllPopup()
    {
        buttons.RemoveAll(b => b == null);
        foreach (MiniPopupButton button in buttons)
        {
            button.popup.SetActive(false);
        }
    }
}

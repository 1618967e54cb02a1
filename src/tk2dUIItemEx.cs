/*
 * Adds double-click and long-press detection to tk2dUIItem by stamping presses and clicks with
 * Time.time. The handlers are hooked in Awake, and Update polls a held press.
 */
using System;
using UnityEngine;

/// <summary>
/// A tk2dUIItem that also raises OnDoubleClickUIItem for two clicks within doubleClickTime and
/// OnLongPressUIItem once a press is held for longPressTime, checked in Update.
/// </summary>
public class tk2dUIItemEx : tk2dUIItem
{
    public float doubleClickTime = 0.3f;
    public float longPressTime = 0.5f;

    public event Action<tk2dUIItem> OnDoubleClickUIItem;
    public event Action<tk2dUIItem> OnLongPressUIItem;

    private float pressTime;
    /// <summary>
    /// The value -999 keeps a first click from counting as a double click.
    /// </summary>
    private float lastClickTime = -999f;
    private bool isLongPressSent;

    private void Awake()
    {
        OnDown += DownHandler;
        OnClickUIItem += ClickHandler;
    }

    private void DownHandler()
    {
        pressTime = Time.time;
        isLongPressSent = false;
    }

    private void ClickHandler(tk2dUIItem uiItem)
    {
        if (Time.time - lastClickTime <= doubleClickTime)
        {
            // The reset makes a third quick click start a new pair, so clicks at 1.0, 1.2 and 1.4
            // give one double click, at 1.2.
            lastClickTime = -999f;
            if (OnDoubleClickUIItem != null)
            {
                OnDoubleClickUIItem(this);
            }
        }
        else
        {
            lastClickTime = Time.time;
        }
    }

    private void Update()
    {
        if (IsPressed && !isLongPressSent && Time.time - pressTime >= longPressTime)
        {
            // This flag is set before the event is raised, so it fires once per press; DownHandler
            // clears it.
            isLongPressSent = true;
            if (OnLongPressUIItem != null)
            {
                OnLongPressUIItem(this);
            }
        }
    }
}

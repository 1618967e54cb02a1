using System;
using UnityEngine;

/// <summary>
/// A button on the tk2dUIItem of its object: its clicks go on only while IsEnabled.
/// </summary>
public class SpriteButton : MonoBehaviour
{
    public event Action OnClick;
    public event Action<tk2dUIItem> OnClickUIItem;

    public bool IsEnabled { get; set; } = true;

    protected virtual void Awake()
    {
        GetComponent<tk2dUIItem>().OnClickUIItem += UIItemClickHandler;
    }

    private void UIItemClickHandler(tk2dUIItem uiItem)
    {
        if (!IsEnabled)
        {
            return;
        }
        if (OnClick != null)
        {
            OnClick();
        }
        if (OnClickUIItem != null)
        {
            OnClickUIItem(uiItem);
        }
    }
}

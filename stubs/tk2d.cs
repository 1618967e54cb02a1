// Stand-in for the tk2d 2D toolkit: text meshes, sprites (a sprite is only its name: no art), UI
// items with press, release and click, scrollbars and layouts. No renderer and no input device:
// the host presses and releases items by command.
using System;
using UnityEngine;

public class tk2dSpriteData
{
    public string name;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";

    public void SetText(string value, bool commit = false)
    {
        text = value;
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteData CurrentSprite;
    public Vector3 scale = Vector3.one;

    public void SetSprite(tk2dSpriteData sprite)
    {
        CurrentSprite = sprite;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

// A release while still pressed and not exited is a click; OnRelease fires on every release.
public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnRelease;
    public event Action OnClick;
    public event Action<tk2dUIItem> OnClickUIItem;

    public bool IsPressed { get; private set; }
    bool isExited;

    public void Press()
    {
        IsPressed = true;
        isExited = false;
        if (OnDown != null)
        {
            OnDown();
        }
    }

    public void Exit()
    {
        isExited = true;
    }

    public void Release()
    {
        bool isClick = IsPressed && !isExited;
        IsPressed = false;
        if (OnRelease != null)
        {
            OnRelease();
        }
        if (isClick)
        {
            if (OnClick != null)
            {
                OnClick();
            }
            if (OnClickUIItem != null)
            {
                OnClickUIItem(this);
            }
        }
    }
}

public class tk2dUIScrollbar : MonoBehaviour
{
    public tk2dUIItem thumbBtn;
    public tk2dUIItem barUIItem;
    public event Action<tk2dUIScrollbar> OnScroll;
    float value;

    public float Value
    {
        get { return value; }
        set
        {
            this.value = Math.Clamp(value, 0f, 1f);
            if (OnScroll != null)
            {
                OnScroll(this);
            }
        }
    }
}

public class tk2dUILayout : MonoBehaviour
{
    public float boundsLeft = -500f;
    public float boundsRight = 500f;

    public float GetBoundsLeft()
    {
        return boundsLeft;
    }

    public float GetBoundsRight()
    {
        return boundsRight;
    }

    public void SetBoundsLeft(float value)
    {
        boundsLeft = value;
    }

    public void SetBoundsRight(float value)
    {
        boundsRight = value;
    }
}

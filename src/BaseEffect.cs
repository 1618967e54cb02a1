using System;
using UnityEngine;

/// <summary>
/// A scene effect. With no renderer there is nothing to wait for: PlayEffect places the effect
/// where it ends and calls back at once.
/// </summary>
public class BaseEffect : MonoBehaviour
{
    public virtual void PlayEffect(Action callback = null)
    {
        Place();
        if (callback != null)
        {
            callback();
        }
    }

    protected virtual void Place()
    {
    }
}

using UnityEngine;

/// <summary>
/// Shows one of two sprites: the enabled one or the disabled one.
/// </summary>
public class ToggleSprite : MonoBehaviour
{
    public tk2dBaseSprite sprite;
    public tk2dSpriteData enabledSprite;
    public tk2dSpriteData disabledSprite;
    private bool isEnabled;

    public bool IsEnabled
    {
        get { return isEnabled; }
        set
        {
            isEnabled = value;
            sprite.SetSprite(value ? enabledSprite : disabledSprite);
        }
    }
}

/// <summary>
/// A button whose mode is read from and written to its ThreeModeSprite.
/// </summary>
public class ThreeModeSpriteButton : SpriteButton
{
    public ThreeModeSprite buttonSprite;

    public ThreeModeSprite.Mode ButtonMode
    {
        get { return buttonSprite.CurrentMode; }
        set { buttonSprite.CurrentMode = value; }
    }
}

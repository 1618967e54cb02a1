/// <summary>
/// A SpriteButton carrying a ToggleSprite that it never changes itself.
/// </summary>
public class ToggleSpriteButton : SpriteButton
{
    public ToggleSprite buttonToggleSprite;
}

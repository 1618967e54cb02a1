/// <summary>
/// Shows a skin and its price; buying it is not part of these scripts.
/// </summary>
public class BuySkinPopUp : PopUp
{
    public tk2dTextMesh nameText;
    public tk2dTextMesh priceText;
    public tk2dBaseSprite iconSprite;

    public void SetSkin(SpecialCreatureSlot slot, CreatureSkinData skin)
    {
        nameText.SetText(skin.name);
        priceText.SetText(skin.price.ToString());
        iconSprite.SetSprite(skin.thumbnail);
    }
}

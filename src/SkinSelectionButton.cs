/*
 * A skin cell for a creature's skin list that shows one skin's thumbnail and price. Callers set
 * the lock icon, the price label and the selection highlight separately, and this class decides
 * none of them itself.
 */
using UnityEngine;

public class SkinSelectionButton : SpriteButton
{
    public tk2dBaseSprite iconSprite;
    public GameObject lockedIcon;
    public tk2dTextMesh priceText;
    public GameObject selectedHighlight;

    public CreatureSkinData CurrentSkinData { get; private set; }

    public void AssignSkinData(CreatureSkinData skinData)
    {
        // Kept so callers can ask which skin this button shows.
        CurrentSkinData = skinData;
        iconSprite.SetSprite(skinData.thumbnail);
        priceText.SetText(skinData.price.ToString());
    }

    public void ToggleUnlocked(bool isUnlocked)
    {
        lockedIcon.SetActive(!isUnlocked);
    }

    public void TogglePrice(bool isShown)
    {
        priceText.gameObject.SetActive(isShown);
    }

    public void ToggleSelectedHighlight(bool isShown)
    {
        selectedHighlight.SetActive(isShown);
    }
}

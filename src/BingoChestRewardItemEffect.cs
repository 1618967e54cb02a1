using UnityEngine;

/// <summary>
/// The reward's icon and amount shown where the chest opened.
/// </summary>
public class BingoChestRewardItemEffect : BaseEffect
{
    public tk2dBaseSprite iconSprite;
    public tk2dTextMesh amountText;

    public void SetParams(Vector3 position, tk2dSpriteData icon, string amount)
    {
        transform.position = position;
        iconSprite.SetSprite(icon);
        amountText.SetText(amount);
    }

    public void SetDelay(float delay)
    {
    }

    public string GetMultiplyFormat(int amount)
    {
        return "x" + amount;
    }
}

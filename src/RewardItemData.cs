/// <summary>
/// A reward on offer: its type, float amount and icon sprite.
/// </summary>
public class RewardItemData
{
    public enum RewardType
    {
        Gem,
        GoldByMonster,
        Relic
    }

    public RewardType type;
    public float amount;
    public tk2dSpriteData iconSpriteData;
}

/// <summary>
/// The type and amount of a reward given, the amount held as a double.
/// </summary>
public class RewardData
{
    public RewardItemData.RewardType type;
    public double amount;
}

public class RewardManager : MonoSingleton<RewardManager>
{
    /// <summary>
    /// Adds the reward to the player's saved totals and returns what was given.
    /// </summary>
    public RewardData GiveReward(RewardItemData item)
    {
        RewardData reward = new RewardData { type = item.type, amount = item.amount };
        switch (item.type)
        {
            case RewardItemData.RewardType.Gem:
                PlayerSystem.Instance.AddGems(reward.amount);
                break;
            case RewardItemData.RewardType.GoldByMonster:
                PlayerSystem.Instance.AddGold(reward.amount);
                break;
            case RewardItemData.RewardType.Relic:
                PlayerSystem.Instance.AddRelics(reward.amount);
                break;
        }
        return reward;
    }
}

/*
 * Asset listing chest rewards, each reward item's data paired with a count.
 */
using UnityEngine;

public class MonthlyEventChestRewardDataSet : ScriptableObject
{
    public class RewardEntry
    {
        public RewardItemData rewardData;
        public int count;
    }

    public RewardEntry[] rewardDataList = new RewardEntry[0];
}

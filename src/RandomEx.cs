using System.Collections.Generic;

/// <summary>
/// Draws on UnityEngine.Random, so a seeded state gives the same choices.
/// </summary>
public static class RandomEx
{
    public static T WeightedChoice<T>(T[] items, int[] weights)
    {
        int total = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            total += weights[i];
        }
        int roll = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < items.Length; i++)
        {
            roll -= weights[i];
            if (roll < 0)
            {
                return items[i];
            }
        }
        return items[items.Length - 1];
    }

    /// <summary>
    /// count numbers from min (inclusive) to max (exclusive), none from excluded; unique ones are
    /// all different, and there are no more of them than the range holds.
    /// </summary>
    public static int[] RangeN(int min, int max, int count, bool unique, HashSet<int> excluded)
    {
        List<int> candidates = new List<int>();
        for (int i = min; i < max; i++)
        {
            if (excluded == null || !excluded.Contains(i))
            {
                candidates.Add(i);
            }
        }
        List<int> result = new List<int>();
        while (result.Count < count && candidates.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, candidates.Count);
            result.Add(candidates[index]);
            if (unique)
            {
                candidates.RemoveAt(index);
            }
        }
        return result.ToArray();
    }
}

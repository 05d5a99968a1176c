using System.Collections.Generic;

/// <summary>
/// Rewards gathered at the end of a run: item id to amount.
/// </summary>
public class BagReward
{
    public Dictionary<int, int> items = new Dictionary<int, int>();

    public BagReward()
    {
    }

    public void AddItem(int itemId, int amount)
    {
        int count;
        items.TryGetValue(itemId, out count);
        items[itemId] = count + amount;
    }

    /// <summary>
    /// Adds the other bag's items; a null bag (a draw with no item) adds nothing.
    /// </summary>
    public void AddReward(BagReward reward)
    {
        if (reward == null)
        {
            return;
        }

        foreach (KeyValuePair<int, int> item in reward.items)
        {
            AddItem(item.Key, item.Value);
        }
    }
}

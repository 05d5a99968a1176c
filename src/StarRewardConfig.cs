/// <summary>
/// A campaign star reward (a row of Data/StarRewardConfig.json), keyed by what it gives:
/// rewardID below 1000 an item, 1000 + n role n, 3000 + n skate n, 4000 + n weapon n.
/// </summary>
public class StarRewardConfig
{
    public int rewardID;
    public int rewardAmount;
    /// <summary>Stars needed.</summary>
    public int target;
    public string name;
    public string spriteName;
}

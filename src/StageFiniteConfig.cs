using System.Collections.Generic;

/// <summary>
/// The rewards of one campaign stage (a row of Data/StageFiniteConfig.json): for the first clear
/// and for each star, item id to amount.
/// </summary>
public class StageFiniteConfig
{
    public int stageID;
    public Dictionary<int, int> firstReward;
    public Dictionary<int, int> starOneReward;
    public Dictionary<int, int> starTwoReward;
    public Dictionary<int, int> starThreeReward;
}

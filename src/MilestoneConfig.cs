using System.Collections.Generic;

/// <summary>
/// One mileage milestone (a row of Data/MilestoneConfig.json, ids from 0 in order): the meters to
/// reach and its rewards, item rewardType[i] times rewardNumber[i].
/// </summary>
public class MilestoneConfig
{
    public int id;
    public int condition1;
    public List<int> rewardType;
    public List<int> rewardNumber;
}

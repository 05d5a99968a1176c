using System.Collections.Generic;

/// <summary>
/// A mission in play, over its table row GameInfo.MissionConfigs[ID]. Completion is the count
/// reached so far.
/// </summary>
public class MissionInfo
{
    public int ID;
    public int Completion;

    public MissionInfo(int id)
    {
        ID = id;
    }

    MissionConfig Config
    {
        get { return GameDataMng.GameInfo.MissionConfigs[ID]; }
    }

    /// <summary>
    /// What GameRuntimeData.SetDailyMission counts for this mission.
    /// </summary>
    public string GetCondition()
    {
        return Config.condition;
    }

    public int GetTarget()
    {
        return Config.target;
    }

    public string GetDesc()
    {
        return Config.description;
    }

    /// <summary>
    /// Item id to amount.
    /// </summary>
    public Dictionary<int, int> GetRewards()
    {
        return Config.rewards;
    }

    /// <summary>
    /// The amount of the first reward.
    /// </summary>
    public int GetRewardNum()
    {
        foreach (KeyValuePair<int, int> reward in Config.rewards)
        {
            return reward.Value;
        }
        return 0;
    }

    /// <summary>
    /// The sprites of the first and the second reward.
    /// </summary>
    public string GetIcon1()
    {
        return Config.icon1;
    }

    public string GetIcon2()
    {
        return Config.icon2;
    }
}

using System.Collections.Generic;
using Thrift.Protocol;

/// <summary>
/// One step of an activity in the player's profile: id is the activity type (its key in
/// GameInfo.ActivityConfigs), step 0 the activity's own row and step n its StageConfigs[n - 1].
/// isReward is set once the step's reward is taken.
/// </summary>
public class ActivityInfo
{
    public enum ACTIVITY_TYPE
    {
        TYPE_CUMULATIVE_MONEY_OP_CHARGE = 4
    }

    [TDataMember(1)]
    public int id;

    [TDataMember(2)]
    public int step;

    [TDataMember(3)]
    public bool isReward;

    public ActivityInfo()
    {
    }

    public ActivityInfo(int activityType, int index)
    {
        id = activityType;
        step = index;
    }

    ActivityConfig Config
    {
        get { return GameDataMng.GameInfo.ActivityConfigs[id]; }
    }

    ActivityStageConfig StageConfig
    {
        get { return Config.StageConfigs[step - 1]; }
    }

    public string GetFirstContent()
    {
        return Config.firstContent;
    }

    public string GetSecondContent()
    {
        return Config.secondContent;
    }

    /// <summary>
    /// What the step asks for.
    /// </summary>
    public string GetDescription()
    {
        return step == 0 ? Config.description : StageConfig.description;
    }

    /// <summary>
    /// Item id to amount.
    /// </summary>
    public Dictionary<int, int> GetReward()
    {
        return step == 0 ? Config.reward : StageConfig.reward;
    }

    public string GetIcon1()
    {
        return step == 0 ? Config.icon1 : StageConfig.icon1;
    }

    public string GetIcon2()
    {
        return step == 0 ? Config.icon2 : StageConfig.icon2;
    }

    public string GetIcon3()
    {
        return step == 0 ? Config.icon3 : StageConfig.icon3;
    }

    public string GetIcon4()
    {
        return step == 0 ? Config.icon4 : StageConfig.icon4;
    }
}

using Thrift.Protocol;

/// <summary>
/// The chest for reaching a campaign stage, in the player's profile; targetStage is its key in
/// GameInfo.stageCompleteReward. complete is set once it is opened.
/// </summary>
public class StageCompleteInfo
{
    [TDataMember(1)]
    public int targetStage;

    [TDataMember(2)]
    public bool complete;

    public StageCompleteInfo()
    {
    }

    StageCompleteRewardConfig Config
    {
        get { return GameDataMng.GameInfo.stageCompleteReward[targetStage]; }
    }

    public void Complete(bool done)
    {
        complete = done;
    }

    public int GetRewardID()
    {
        return Config.rewardID;
    }

    public int GetRewardAmount()
    {
        return Config.rewardAmount;
    }
}

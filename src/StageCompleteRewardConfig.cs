/// <summary>
/// The chest for clearing a campaign map (a row of Data/StageCompleteRewardConfig.json), keyed by
/// the stage to clear. rewardID is read as in StarRewardConfig.
/// </summary>
public class StageCompleteRewardConfig
{
    public int targetStage;
    public int rewardID;
    public int rewardAmount;
    public string name;
    public string spriteName;
}

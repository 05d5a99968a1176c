using Thrift.Protocol;

/// <summary>
/// A campaign star reward in the player's profile; rewardID is its key in
/// GameInfo.starFiniteConfig and names what it gives. drawReward is set once it is claimed.
/// </summary>
public class StarRewardInfo
{
    [TDataMember(1)]
    public int rewardID;

    [TDataMember(2)]
    public bool drawReward;

    public StarRewardInfo()
    {
    }

    StarRewardConfig Config
    {
        get { return GameDataMng.GameInfo.starFiniteConfig[rewardID]; }
    }

    public string GetSpriteName()
    {
        return Config.spriteName;
    }

    public string GetName()
    {
        return Config.name;
    }

    public int GetRewardAmount()
    {
        return Config.rewardAmount;
    }

    /// <summary>
    /// Stars needed.
    /// </summary>
    public int GetTarget()
    {
        return Config.target;
    }

    public void Complete(bool done)
    {
        drawReward = done;
    }
}

using Thrift.Protocol;

/// <summary>
/// A skateboard in the player's profile; its table row is GameInfo.skateData[id].
/// </summary>
public class SkateInfo
{
    [TDataMember(1)]
    public int id;

    [TDataMember(2)]
    public bool isUnlock;

    [TDataMember(3)]
    public int level;

    public SkateInfo()
    {
    }

    public static SkateInfo CreateSkate(int id)
    {
        return new SkateInfo() { id = id };
    }

    public int GetMaxLevel()
    {
        return GameDataMng.GameInfo.skateData[id].maxLevel;
    }

    public int GetSkateRunType()
    {
        return GameDataMng.GameInfo.skateData[id].runType;
    }
}

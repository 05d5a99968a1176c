using Thrift.Protocol;

/// <summary>
/// The player's progress on one campaign stage. locked 1 means the stage is open, Flag 1 that it
/// has been passed; star is the stars won there.
/// </summary>
public class StageMissionInfo
{
    [TDataMember(1)]
    public int stageId;

    [TDataMember(2)]
    public int locked;

    [TDataMember(3)]
    public int Flag;

    [TDataMember(4)]
    public int star;

    [TDataMember(5)]
    public bool firstRewarded;

    public StageMissionInfo()
    {
    }
}

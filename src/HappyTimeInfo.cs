using Thrift.Protocol;

/// <summary>
/// The player's entry for one happy-time pack (GameInfo.happyTimeData key).
/// </summary>
public class HappyTimeInfo
{
    [TDataMember(1)]
    public int ID;

    public HappyTimeInfo()
    {
    }
}

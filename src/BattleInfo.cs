/// <summary>
/// The data of one run: its speed, the revives left and their price, the side mission in play and
/// the ammunition left in the weapon.
/// </summary>
public class BattleInfo
{
    public const int MaxReviveTime = 3;
    public const int BaseRevivePrice = 10;

    public float Speed;
    public int ReviveTime = MaxReviveTime;
    public float VolumeLeft;
    public MissionInfo CurrentMission;

    public BattleInfo()
    {
    }

    /// <summary>
    /// Diamonds for the next revive; the price doubles with each revive used: 10, 20, 40.
    /// </summary>
    public int GetRevivePrice()
    {
        return BaseRevivePrice << (MaxReviveTime - ReviveTime);
    }

    public void AddMission(int missionId)
    {
        CurrentMission = new MissionInfo(missionId);
    }

    public void ClearMission()
    {
        CurrentMission = null;
    }
}

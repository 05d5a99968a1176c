/// <summary>
/// Holds the loaded data: the player's profile (set at login), the game's tables, the current
/// run's data and the device's settings.
/// </summary>
public static class GameDataMng
{
    public static UserInfo UserInfo;
    public static GameInfo GameInfo = new GameInfo();
    public static BattleInfo BattleInfo;
    public static Setting UserSetting = Setting.Load();
}

using System.Collections.Generic;

/// <summary>
/// One mission (a row of Data/MissionConfig.json, ids 1 to Count). Type 1 is counted within one
/// run, type 2 over the day. GameRuntimeData.SetDailyMission(condition, n) counts it.
/// </summary>
public class MissionConfig
{
    public int id;
    public int type;
    public string condition;
    public int target;
    public string description;
    /// <summary>Item id to amount.</summary>
    public Dictionary<int, int> rewards;
    /// <summary>The sprites of the first and the second reward.</summary>
    public string icon1;
    public string icon2;
}

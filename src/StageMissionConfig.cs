/// <summary>
/// One endless-mode stage of the station (a row of Data/StageMissionConfig.json).
/// </summary>
public class StageMissionConfig
{
    public int stageID;
    public string description;
    /// <summary>Resources path of the stage's picture.</summary>
    public string stagePicture;
    /// <summary>True when the stage is locked: StageMap covers it and shows its lock.</summary>
    public bool isLocked;
}

using System.Collections.Generic;

/// <summary>
/// A later step of an activity.
/// </summary>
public class ActivityStageConfig
{
    public int keyIDFollow;
    public string description;
    public int target;
    /// <summary>Item id to amount; 100 + a SkillEnum is a held skill item.</summary>
    public Dictionary<int, int> reward;
    public string icon1;
    public string icon2;
    public string icon3;
    public string icon4;
}

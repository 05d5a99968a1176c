using System.Collections.Generic;

/// <summary>
/// One activity (a row of Data/ActivityConfig.json, keyed by type 1 to 7): its texts and its
/// steps. The first step is this row itself, kept under keyIDOrig; the later ones are
/// StageConfigs, each under its keyIDFollow. Keys are type * 100 + step number.
/// </summary>
public class ActivityConfig
{
    public int type;
    /// <summary>The time line and the introduction shown over the activity.</summary>
    public string firstContent;
    public string secondContent;

    public int keyIDOrig;
    /// <summary>What the first step asks for (meters, days, diamonds, draws), and gives.</summary>
    public string description;
    public int target;
    /// <summary>Item id to amount; 100 + a SkillEnum is a held skill item.</summary>
    public Dictionary<int, int> reward;
    /// <summary>Sprites of the rewards, in reward order.</summary>
    public string icon1;
    public string icon2;
    public string icon3;
    public string icon4;

    public List<ActivityStageConfig> StageConfigs;
}

/// <summary>
/// One skateboard (a row of Data/SkateConfig.json).
/// </summary>
public class SkateConfig
{
    public int id;
    public string name;
    public string description;
    public string spriteName;
    public int maxLevel;
    /// <summary>The player animator's run blend while riding it.</summary>
    public int runType;
}

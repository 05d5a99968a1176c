using System.Collections.Generic;

/// <summary>
/// One gift of the first-week happy time (a row of Data/HappyTimeConfig.json).
/// </summary>
public class HappyTimeConfig
{
    public int id;
    public string name;
    public string description;
    public string picture;
    /// <summary>Item id to amount.</summary>
    public Dictionary<int, int> reward;
}

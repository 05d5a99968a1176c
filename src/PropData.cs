/// <summary>
/// An upgradable prop shown by UIProp.
/// </summary>
public class PropData
{
    public string name;
    public string description;
    public string propSpriteName;
    public int baseValue;
    public int addedPerLevel;
    public int maxLevel;
    /// <summary>0 diamond at a flat price, else gold at the price times the level.</summary>
    public int buyingType;
    public int buyingAmount;
    public string buyingSpriteName;
}

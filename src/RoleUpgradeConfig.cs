/// <summary>
/// How a role levels up (a row of Data/RoleUpgradeConfig.json, keyed by role id): the first
/// level's price and score bonus, what each further level adds, the top level and the diamonds
/// that buy it at once.
/// </summary>
public class RoleUpgradeConfig
{
    public int ID;
    /// <summary>Item paid with: 1 gold, 2 diamond.</summary>
    public int BaseItem;
    public int BasePrice;
    public float BaseScoreAdd;
    public int PriceAdd;
    public float ScoreAdd;
    public int MaxLevel;
    public int MaxCost;
}

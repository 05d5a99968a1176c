/// <summary>
/// A run of weapon levels that cost the same to reach.
/// </summary>
public class WeaponUpgradeStage
{
    public int StartLevel;
    public int EndLevel;
    /// <summary>Item paid with: 1 gold, 2 diamond.</summary>
    public int Item;
    public int Price;
}

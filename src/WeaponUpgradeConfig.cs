using System.Collections.Generic;

/// <summary>
/// How a weapon levels up (a row of Data/WeaponUpgradeConfig.json, keyed by weapon id): the
/// levels from BaseLevel to MaxLevel, the price of each in stages, and the diamonds that buy the
/// top level at once.
/// </summary>
public class WeaponUpgradeConfig
{
    public int ID;
    public int BaseLevel;
    public int MaxLevel;
    public int MaxCost;
    public List<WeaponUpgradeStage> Stages;

    /// <summary>
    /// The price of reaching the given level; false when no stage holds it.
    /// </summary>
    public bool GetPrice(int level, out int item, out int price)
    {
        WeaponUpgradeStage stage = GetCurStage(level);
        if (stage == null)
        {
            item = -1;
            price = 0;
            return false;
        }

        item = stage.Item;
        price = stage.Price;
        return true;
    }

    /// <summary>
    /// The stage that holds the given level, or null.
    /// </summary>
    public WeaponUpgradeStage GetCurStage(int level)
    {
        foreach (WeaponUpgradeStage stage in Stages)
        {
            if (stage.StartLevel <= level && level <= stage.EndLevel)
            {
                return stage;
            }
        }

        return null;
    }
}

using Thrift.Protocol;

/// <summary>
/// A role in the player's profile. IsLock 1 means the role is the player's, 0 that it still has to
/// be bought or earned (UserInfo sets it from the role table's locked flag). The upgrade item,
/// price and score bonus are the first level's, from the role upgrade config; each further level
/// adds the config's PriceAdd and ScoreAdd.
/// </summary>
public class RoleInfo
{
    [TDataMember(1)]
    public int ID;

    [TDataMember(2)]
    public int Level;

    [TDataMember(3)]
    public int IsLock;

    [TDataMember(4)]
    public int UpgradeItem;

    [TDataMember(5)]
    public int UpgradePrice;

    [TDataMember(6)]
    public float UpgradeScoreAdd;

    /// <summary>The top damage of the role's heavy weapon in the current run.</summary>
    public float heavyWeaponDamage;

    public RoleInfo()
    {
    }

    public PlayerData baseData()
    {
        return GameDataMng.GameInfo.shootData[ID];
    }

    public RoleUpgradeConfig GetUpgradeConfig()
    {
        return GameDataMng.GameInfo.RoleUpgradeConfigs[ID];
    }

    public bool IsUnLock()
    {
        return IsLock == 1;
    }

    public void UnLock()
    {
        IsLock = 1;
    }

    public void AddOneLevel()
    {
        Level++;
    }

    public int GetMaxLevel()
    {
        return GetUpgradeConfig().MaxLevel;
    }

    public bool IsMaxLevel()
    {
        return Level >= GetMaxLevel();
    }

    /// <summary>
    /// The price of the next level: level 1 to 2 costs UpgradePrice, every level after it
    /// PriceAdd more.
    /// </summary>
    public void GetUpgradePrice(out int itemId, out int price)
    {
        itemId = UpgradeItem;
        price = UpgradePrice + (Level - 1) * GetUpgradeConfig().PriceAdd;
    }

    public void GetUpgradeScore(out float score)
    {
        score = UpgradeScoreAdd + (Level - 1) * GetUpgradeConfig().ScoreAdd;
    }

    /// <summary>
    /// Diamonds that raise the role to the top level at once.
    /// </summary>
    public int GetMaxCost()
    {
        return GetUpgradeConfig().MaxCost;
    }

    public void SetHeavyWeaponDamage(float damage)
    {
        heavyWeaponDamage = damage;
    }

    public string GetName()
    {
        return baseData().name;
    }

    public string GetNameUI()
    {
        return baseData().nameUI;
    }

    public string GetRoleDescription()
    {
        return baseData().description;
    }

    public int GetUnlockCondition()
    {
        return baseData().unlockCondition;
    }

    public int GetPriceDiamond()
    {
        return baseData().priceDiamond;
    }

    public int GetPriceGold()
    {
        return baseData().priceCoin;
    }
}

/// <summary>
/// One role (a row of Data/PlayerData.json, GameInfo.shootData).
/// </summary>
public class PlayerData
{
    public int id;
    /// <summary>Owned in a new profile (UserInfo turns it into RoleInfo.IsLock 1).</summary>
    public bool locked;
    public string name;
    public string nameUI;
    public string description;
    /// <summary>Portrait sprite in the HUD and the menu.</summary>
    public string spriteNameInGame;
    public int hp;
    public int armor;
    public int heart;
    /// <summary>Run speed along the track.</summary>
    public float speed;
    public float jump;
    /// <summary>The role's heavy weapon.</summary>
    public int weaponId;
    /// <summary>Per level above 1: seconds added to the heavy weapon's time, taken off its cooldown.</summary>
    public float continueTime;
    public float timeCD;
    /// <summary>Buying price; the diamond price wins when both are set.</summary>
    public int priceDiamond;
    public int priceCoin;
    /// <summary>0 bought with money; below 1000 the campaign stage to clear; 1000 + n, n stars.</summary>
    public int unlockCondition;
}

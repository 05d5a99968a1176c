/// <summary>
/// One costume (a row of Data/CostumeData.json). Costume (role + 1) * 1000 is a role's own
/// costume; the ones after it are bought.
/// </summary>
public class CostumeData
{
    public int id;
    public string name;
    public string showDescription;
    /// <summary>Owned in a new profile (UserInfo.costumeList holds true for owned).</summary>
    public bool islocked;
    /// <summary>Only the awesome pack unlocks it.</summary>
    public bool isAwesomeLocked;
    /// <summary>0 diamond, 1 gold, 2 crystal ball.</summary>
    public int buyingType;
    public int buyingAmount;
    /// <summary>The heavy weapon the costume brings.</summary>
    public int additionalSkillID;
    public string spriteName;
    /// <summary>Resources paths of the player prefab in the run and of the menu model.</summary>
    public string gamePrefab;
    public string uiPrefab;
}

/// <summary>
/// One weapon (a row of Data/WeaponData.json). ArmedStaticEnemy also fills one by hand for an
/// enemy's shot.
/// </summary>
public class WeaponData
{
    public int id;
    public string name;
    public string description;
    /// <summary>Icon sprite; the name sprite is picture + "name".</summary>
    public string picture;
    /// <summary>Resources path of the weapon used in the run.</summary>
    public string prefab;
    /// <summary>Resources path of the model shown in the menus.</summary>
    public string prefabUI;
    /// <summary>Animation blend of the holder: 0 pistol, 1 rifle, 2 shotgun, 3 heavy.</summary>
    public int typeId;
    /// <summary>Shown in the shop but not for sale yet.</summary>
    public bool locked;
    /// <summary>A skill or vehicle weapon: every profile has it, the shop does not sell it.</summary>
    public bool isSkillUsed;
    /// <summary>A copy is held in the off hand too.</summary>
    public bool offHand;
    public bool isBothShoot;
    /// <summary>Id of a weapon mounted on this one; 0 for none.</summary>
    public int hasComponent;
    public int unlockCondition;

    /// <summary>Item paid with: 1 gold, 2 diamond.</summary>
    public int itemId;
    public int price;
    /// <summary>Sale prices for the action types 1 to 4; 0 means no sale.</summary>
    public int discount1;
    public int discount2;
    public int discount3;
    public int discount4;

    /// <summary>Stats at the base level and at the top level.</summary>
    public float damage;
    public float damageMax;
    public float frequency;
    public float frequencyMax;
    public float ammo;
    public float ammoMax;
    public float range;
    public float speed;
    public float speedY;
    public float gravity;

    /// <summary>Seconds a skill weapon stays in hand, and its cooldown.</summary>
    public float usedTime;
    public float coolingTime;

    /// <summary>0 score per kill (and boss bonus), 1 obstacle bonus, 4 a free revive; -1 none.</summary>
    public int specialAdditionType;
    public float specialAdditionStrength;
    public float scoreAddtion;
    public float scoreAddPreLv;
    public float enhancedDamageBonus;
    public float enhancedTime;
    public float enhancedRange;
    public string damageEffect;
}

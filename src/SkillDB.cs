using System.Collections.Generic;

/// <summary>
/// The skills and the items that trigger them (Data/SkillData.json), keyed by SkillEnum.
/// </summary>
public class SkillDB
{
    /// <summary>
    /// Skill ids. An item the player holds is counted under its skill id, and activity rewards
    /// name a held item as 100 + id.
    /// </summary>
    public enum SkillEnum
    {
        Skill_Invalid = 0,
        Skill_Charge = 1,
        Skill_PlasmaShield = 2,
        Skill_SuperShield = 3,
        Skill_Magnet = 4,
        Skill_PinpointBomb = 5,
        Skill_ChargeLong = 6,
        Skill_ChargeShort = 7,
        skill_ChargeRelieve = 8,
        Skill_ConsumeShield = 9,
        Skill_ColdTime = 10,
        Skill_EnergyFree = 11,
        Skill_TreasureDrop = 12,
        Skill_HandGrenade = 13,
    }

    public class SkillData
    {
        public SkillEnum id;
        /// <summary>Sprite name, also the name sent to analytics.</summary>
        public string name;
        public string showName;
        public string description;
        /// <summary>Strength: speed, radius, rate or count, by skill.</summary>
        public float buff;
        public float duration;
        public float ColdTime;
        /// <summary>Most items of this kind taken into one run.</summary>
        public int use;
        /// <summary>Damage of each bomb of the air strike.</summary>
        public float info;
        /// <summary>Item paid with before a run: 1 gold, 2 diamond; 0 not sold.</summary>
        public int priceType;
        public int price;
    }

    public Dictionary<SkillEnum, SkillData> skillData = new Dictionary<SkillEnum, SkillData>();

    public SkillDB()
    {
        foreach (SkillData row in GameInfo.LoadTable<SkillData>("SkillData"))
        {
            skillData.Add(row.id, row);
        }
    }

    /// <summary>
    /// Returns null for a skill without a row.
    /// </summary>
    public SkillData getSkillData(SkillEnum id)
    {
        SkillData data;
        skillData.TryGetValue(id, out data);
        return data;
    }
}

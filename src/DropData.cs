/// <summary>
/// One pickup kind (a row of Data/DropData.json); DestructibleBarrier also makes one by hand for
/// the score it shows.
/// </summary>
public class DropData
{
    public string name;
    /// <summary>0 score (buff), 1 skill (flag), 2 tank, 3 free treasure.</summary>
    public int type;
    /// <summary>The SkillDB.SkillEnum a skill pickup triggers.</summary>
    public int flag;
    /// <summary>Score a score pickup gives.</summary>
    public int buff;
    /// <summary>Seconds the tank lasts.</summary>
    public float duration;
    /// <summary>Resources path of the pickup prefab.</summary>
    public string prefab;
    /// <summary>Sprite over an enemy that carries it; "Null" for none.</summary>
    public string uiIcon;
    /// <summary>Sprite of the reward icon that flies to the HUD.</summary>
    public string picture;
}

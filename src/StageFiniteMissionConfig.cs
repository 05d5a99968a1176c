/// <summary>
/// The task of one campaign stage (a row of Data/StageFiniteMissionConfig.json): count
/// conditionType ("Enemy", "Obstacle" or "Distance") up to the star targets, and the boost item
/// offered before the stage.
/// </summary>
public class StageFiniteMissionConfig
{
    public int stageID;
    /// <summary>The task; "X" stands for the target.</summary>
    public string description;
    public string spriteName;
    public string conditionType;
    public int starOne;
    public int starTwo;
    public int starThree;
    /// <summary>The boost: buyingAmount of SkillEnum itemID for price of item priceType (1 gold, 2 diamond).</summary>
    public int itemID;
    public int buyingAmount;
    public int priceType;
    public int price;
}

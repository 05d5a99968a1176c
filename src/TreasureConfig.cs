/// <summary>
/// One entry of the treasure screen (a row of Data/TreasureConfig.json): 1000 the treasures found
/// in runs, 1001 the daily normal treasures. Opening one costs buyingAmount of item buyingType
/// (1 gold, 2 diamond) and draws once from draw table drawID.
/// </summary>
public class TreasureConfig
{
    public int id;
    public string name;
    public string description;
    public string picture;
    public int buyingType;
    public int buyingAmount;
    public int drawID;
    /// <summary>Normal treasures given each day.</summary>
    public int buyingTimes;
}

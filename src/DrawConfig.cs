using System.Collections.Generic;

/// <summary>
/// A weighted draw table (a row of Data/DrawConfig.json): entry i gives itemNums[i] of item
/// itemIds[i] with weight weights[i].
/// </summary>
public class DrawConfig
{
    public int ID;
    public List<int> itemIds;
    public List<int> itemNums;
    public List<int> weights;
}

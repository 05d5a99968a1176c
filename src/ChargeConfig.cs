/// <summary>
/// One product of the charge screen (a row of Data/ChargeConfig.json): ProductNum of item
/// ProductID for PriceNum of item PriceID. Real-money prices are in hundredths.
/// </summary>
public class ChargeConfig
{
    public int ID;
    public int ProductID;
    public int ProductNum;
    public int PriceID;
    public int PriceNum;
    /// <summary>Extra percent shown on the product; 0 for none.</summary>
    public int discount;
}

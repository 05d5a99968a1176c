/// <summary>
/// One item (a row of Data/ItemConfig.json): 1 gold, 2 diamond, 3 energy, 4 crystal ball, 5 RMB
/// (the price of real-money products), 100 + a SkillEnum for a held skill item, 10001 the awesome
/// pack.
/// </summary>
public class ItemConfig
{
    public int ID;
    public string Name;
    public string Image;
    public string ImageWithFrame;
}

/// <summary>
/// The currency item ids.
/// </summary>
public enum ItemTypeEnum
{
    ITEMSTYPE_GOLD = 1,
    ITEMSTYPE_DIAMOND = 2,
    ITEMSTYPE_ENERGY = 3,
}

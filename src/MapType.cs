/// <summary>
/// Kind of a stage map (StageMap.mType).
/// </summary>
public enum MapType
{
    EMPTY,
}

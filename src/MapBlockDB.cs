/// <summary>
/// Map block table. The block layouts themselves are read from GameInfo.mapBlockData.
/// </summary>
public class MapBlockDB
{
}

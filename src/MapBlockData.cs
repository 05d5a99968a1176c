using System.Collections.Generic;

/// <summary>
/// Layout of a map block solution (GameInfo.mapBlockData, keyed by MapBlock.SolutionName): one
/// event for each spawn group, indexed by the number in the group's name.
/// </summary>
public class MapBlockData
{
    public List<MapEvent> mapEvent;
}

using System.Collections.Generic;

/// <summary>
/// The pickups (Data/DropData.json), keyed by name.
/// </summary>
public class DropDB
{
    public Dictionary<string, DropData> dropData = new Dictionary<string, DropData>();

    public DropDB()
    {
        foreach (DropData row in GameInfo.LoadTable<DropData>("DropData"))
        {
            dropData.Add(row.name, row);
        }
    }

    /// <summary>
    /// Returns null for an unknown name.
    /// </summary>
    public DropData getDropData(string name)
    {
        DropData data;
        dropData.TryGetValue(name, out data);
        return data;
    }
}

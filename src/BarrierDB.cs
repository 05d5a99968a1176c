using System.Collections.Generic;

/// <summary>
/// The enemies and obstacles (Data/BarrierData.json), keyed by name.
/// </summary>
public class BarrierDB
{
    public Dictionary<string, BarrierData> barrierData = new Dictionary<string, BarrierData>();

    public BarrierDB()
    {
        foreach (BarrierData row in GameInfo.LoadTable<BarrierData>("BarrierData"))
        {
            barrierData.Add(row.name, row);
        }
    }

    /// <summary>
    /// Returns null for an unknown name. Every barrier spawned from the same name shares the row.
    /// </summary>
    public BarrierData getBarrierData(string name)
    {
        BarrierData data;
        barrierData.TryGetValue(name, out data);
        return data;
    }
}

using System.Collections.Generic;

/// <summary>
/// What may appear at the slots of one spawn group: barriers (BarrierDB names) or drops (DropDB
/// names), each with its chance in percent. What the chances leave to 100 keeps a slot empty.
/// </summary>
public class MapEvent
{
    public List<string> eventNames;
    public List<bool> isBarriers;
    public List<int> eventWeights;

    /// <summary>
    /// Rolls once for a slot: the index of the chosen event, or -1 for an empty slot. Weights 30,
    /// 20 give the first event for rolls 0 to 29, the second for 30 to 49 and -1 from 50 on.
    /// </summary>
    public int GetOneEvent()
    {
        int random = UnityEngine.Random.Range(0, 100);
        for (int i = 0; i < eventWeights.Count; i++)
        {
            if (eventWeights[i] > random)
            {
                return i;
            }
            random -= eventWeights[i];
        }
        return -1;
    }

    /// <summary>
    /// True for a barrier, false for a drop.
    /// </summary>
    public bool GetEventType(int index)
    {
        return isBarriers[index];
    }

    public string GetEventName(int index)
    {
        return eventNames[index];
    }
}

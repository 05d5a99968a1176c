using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spreads background work over frames: queued works run one after another, one step (up to the
/// next yield) a frame, so loading map blocks and props never stalls a frame for long.
/// </summary>
public class WorkLoadQueue : MonoBehaviour
{
    static WorkLoadQueue share;

    /// <summary>
    /// Made on first use, on an object of its own; a new scene makes a new one.
    /// </summary>
    public static WorkLoadQueue Share
    {
        get
        {
            if (share == null)
            {
                share = new GameObject("WorkLoadQueue").AddComponent<WorkLoadQueue>();
            }
            return share;
        }
    }

    List<IEnumerator> d_works = new List<IEnumerator>();

    public void EnqueueWork(IEnumerator work)
    {
        d_works.Add(work);
    }

    /// <summary>
    /// Drops a work whether it is waiting or running; it takes no further step.
    /// </summary>
    public void CancelWork(IEnumerator work)
    {
        d_works.Remove(work);
    }

    void Update()
    {
        if (d_works.Count > 0)
        {
            IEnumerator work = d_works[0];
            if (!work.MoveNext())
            {
                d_works.Remove(work);
            }
        }
    }
}

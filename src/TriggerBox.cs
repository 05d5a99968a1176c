using System;
using UnityEngine;

/// <summary>
/// Passes the contacts of its trigger collider to whoever listens: triggerSignals on enter and
/// ExitSignals on exit, each with this box's tag (e.g. "AttackBox", "TrampleBox") and the other
/// object.
/// </summary>
public class TriggerBox : MonoBehaviour
{
    public Action<string, GameObject> triggerSignals;
    public Action<string, GameObject> ExitSignals;

    void OnTriggerEnter(Collider other)
    {
        if (triggerSignals != null)
        {
            triggerSignals(gameObject.tag, other.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (ExitSignals != null)
        {
            ExitSignals(gameObject.tag, other.gameObject);
        }
    }
}

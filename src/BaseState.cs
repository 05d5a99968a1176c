using UnityEngine;

/// <summary>
/// Base of every screen state: a state is entered and left by its parent.
/// </summary>
public class BaseState : MonoBehaviour
{
    public virtual void OnEnter()
    {
    }

    public virtual void OnLeave()
    {
    }
}

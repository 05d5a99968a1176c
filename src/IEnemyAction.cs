using UnityEngine;

/// <summary>
/// An enemy's own behaviour, found on the copy of Barrier.IdleAction: applied when the enemy
/// shows, executed each frame while it idles, and disposed with the enemy.
/// </summary>
public abstract class IEnemyAction : MonoBehaviour
{
    public abstract void Apply(Barrier owner);

    public abstract void Execute(Barrier owner);

    /// <summary>
    /// True when the enemy plays its attack on its own once the player is within attackAnimate.
    /// </summary>
    public abstract bool IsPassiveTriggerAttack();

    public abstract void Dispose();
}

using UnityEngine;

/// <summary>
/// Animates the adornment worn with the player's costume. A costume without one leaves
/// adornmentAnimator empty.
/// </summary>
public class AdornmentAnimator : MonoBehaviour
{
    private readonly int IDLE_STATE = Animator.StringToHash("IsIdle");

    public Animator adornmentAnimator;

    public void SetIdle(bool value)
    {
        if (adornmentAnimator != null)
        {
            adornmentAnimator.SetBool(IDLE_STATE, value);
        }
    }
}

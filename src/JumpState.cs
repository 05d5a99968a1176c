using System;
using UnityEngine;


/// <summary>
/// Jump of the player. This is not a MonoBehaviour: the owner starts a jump and, each frame while
/// Jumping, asks GetJumpStatePosition for the vertical speed.
/// </summary>
[Serializable]
public class JumpState
{
    private float _jumpStartTime;
    private float _jumpHeight;
    private float _jumpSpeed;
    private int _jumpCount;
    private bool _jumping;
    private bool _startJump;

    public event Action OnJumpInitiated;

    /// <summary>
    /// Set false when a jump starts; the owner sets it true once the player has landed.
    /// </summary>
    public bool IsEndJump { get; set; }

    /// <summary>
    /// A jump counts from its start until the player is back on the ground.
    /// </summary>
    public bool Jumping
    {
        get
        {
            return _jumping;
        }
    }

    /// <summary>
    /// True between StartJump and the first GetJumpStatePosition, which takes off.
    /// </summary>
    public bool IsStartJump
    {
        get
        {
            return _startJump;
        }
    }

    public void ClearJumpCount()
    {
        _jumpCount = 0;
    }

    public void AbortJump()
    {
        _jumping = false;
        _startJump = false;
    }

    /// <summary>
    /// A jump made in the air (isAirJump) adds to the jumps in a row; any other starts the count
    /// again. startY is where the jump leaves from.
    /// </summary>
    public void StartJump(float startTime, float startY, float height, bool isAirJump)
    {
        _jumpStartTime = startTime;
        _jumpHeight = height;
        _jumpCount = isAirJump ? _jumpCount + 1 : 1;
        _jumping = true;
        _startJump = true;
        IsEndJump = false;
        if (OnJumpInitiated != null)
        {
            OnJumpInitiated();
        }
    }

    /// <summary>
    /// The vertical speed of the jump at this time: on the first call the take-off speed that
    /// reaches the jump's height under this gravity (2.5 units at 80 gives 20), then that speed
    /// less the gravity since the start, times scale. Once the player is falling and on the ground
    /// the jump ends and the speed is zero.
    /// </summary>
    public float GetJumpStatePosition(float verticalSpeed, float time, float scale, float gravity, bool isGrounded)
    {
        if (_startJump)
        {
            _startJump = false;
            _jumpSpeed = Mathf.Sqrt(2f * gravity * _jumpHeight);
            return _jumpSpeed * scale;
        }

        float speed = (_jumpSpeed - gravity * (time - _jumpStartTime)) * scale;
        if (isGrounded && speed <= 0f)
        {
            AbortJump();
            return 0f;
        }
        return speed;
    }
}

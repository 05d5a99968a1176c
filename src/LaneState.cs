using System;
using UnityEngine;


/// <summary>
/// Lane changes of the player across three lanes (-1 left, 0 middle, 1 right), 1.5 units apart.
/// This is not a MonoBehaviour: the owner asks GetLaneSwitchStatePosition each frame for the
/// sideways step to add to the player's position.
/// </summary>
[Serializable]
public class LaneState
{
    private const float kLaneWidth = 1.5f;
    private const int kMaxLane = 1;

    private int _targetLane;
    private float _laneStartTime;
    private float _laneLockDuration;
    private float _startOffset;
    // Sideways offset from the track reached so far.
    private float _offset;
    private bool _movingToLane;

    public void ResetState()
    {
        _targetLane = 0;
        _offset = 0f;
        _movingToLane = false;
    }

    /// <summary>
    /// The lane one step (delta -1 or 1) from the lane being moved to, kept within the three lanes.
    /// </summary>
    public int ComputeTargetLane(int delta)
    {
        return Mathf.Clamp(_targetLane + delta, -kMaxLane, kMaxLane);
    }

    /// <summary>
    /// Starts the move from where the player is now; it can't be replaced by another move for
    /// lockDuration seconds.
    /// </summary>
    public void MoveToLane(float startTime, Vector3 localPosition, int targetLane, float lockDuration)
    {
        _laneStartTime = startTime;
        _laneLockDuration = lockDuration;
        _startOffset = _offset;
        _targetLane = targetLane;
        _movingToLane = true;
    }

    /// <summary>
    /// The sideways step of this frame: a move goes from its start to the target lane in duration
    /// seconds. It is zero while no move is running.
    /// </summary>
    public Vector3 GetLaneSwitchStatePosition(Vector3 lastPosition, float time, float duration)
    {
        if (!_movingToLane)
        {
            return Vector3.zero;
        }

        float progress = Mathf.Clamp01((time - _laneStartTime) / duration);
        float offset = Mathf.Lerp(_startOffset, _targetLane * kLaneWidth, progress);
        Vector3 step = Vector3.right * (offset - _offset);
        _offset = offset;
        if (progress >= 1f)
        {
            _movingToLane = false;
        }
        return step;
    }

    public bool CanCancelMove
    {
        get
        {
            return !_movingToLane || Time.time >= _laneStartTime + _laneLockDuration;
        }
    }

    public bool MovingToLane
    {
        get
        {
            return _movingToLane;
        }
    }
}

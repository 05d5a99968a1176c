using System;
using System.Collections;
using UnityEngine;


/// <summary>
/// The hover after a revive. This is not a MonoBehaviour, so the fly timer only advances while the
/// owner calls UpdateState each frame. The flight ends in two steps: the hover runs out
/// (OnFlyAnimationFinished) and the player falls; EndFly, on landing, finishes it (OnFlyFinished).
/// </summary>
[Serializable]
public class FlyState
{
    private float _flyStartTime;
    private float _flyDuration;
    private IEnumerator _flyState;
    private bool _flying;
    private bool _endFly = true;

    public event Action OnFlyInitiated;

    public event Action OnFlyAnimationFinished;

    public event Action OnFlyFinished;

    private IEnumerator DoFlyState()
    {
        // As in SlideState, the start time is read on the first UpdateState after StartFly.
        _flyStartTime = UnityEngine.Time.time;
        while (UnityEngine.Time.time < (_flyStartTime + _flyDuration))
        {
            yield return null;
        }
        _flyState = null;
        _flying = false;
        if (OnFlyAnimationFinished != null)
        {
            OnFlyAnimationFinished();
        }
    }

    /// <summary>
    /// Does nothing unless a flight is waiting for its landing.
    /// </summary>
    public void EndFly()
    {
        if (!_endFly)
        {
            _endFly = true;
            if (OnFlyFinished != null)
            {
                OnFlyFinished();
            }
        }
    }

    public void ResetState()
    {
        _flyState = null;
        _flying = false;
        _endFly = true;
    }

    public void StartFly(float duration)
    {
        _flyDuration = duration;
        _flying = true;
        _endFly = false;
        if (OnFlyInitiated != null)
        {
            OnFlyInitiated();
        }
        _flyState = DoFlyState();
    }

    public void UpdateState()
    {
        if (_flying && (_flyState != null))
        {
            _flyState.MoveNext();
        }
    }

    public bool Flying
    {
        get
        {
            return _flying;
        }
    }

    public bool IsEndFly
    {
        get
        {
            return _endFly;
        }
    }
}

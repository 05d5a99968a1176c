/*
 * Times a powerslide with a hand-driven iterator: StartPowerslide raises the start event and
 * creates the iterator, and the owner must call UpdateState each frame to advance it. The slide
 * lasts 0.4 s, or 0.8 s in parkour mode, counted from the first UpdateState after the start.
 * Ending by timeout, AbortPowerSlide or ResetState clears the state and raises the finished event,
 * then the animation trigger event.
 */
using System;
using System.Collections;
using UnityEngine;


[Serializable]
public class SlideState
{
    private const float kConfigPowerslideDuration = 0.4f;
    private const float KConfigSkatePowerslideDuration = 0.8f;
    private float _powerslideStartTime;
    private IEnumerator _powerslideState;
    private bool _powersliding;

    public event Action OnPowerSlideFinishAnimationTrigger;

    public event Action OnPowerSlideFinished;

    public event Action OnPowerSlideInitiated;

    public void AbortPowerSlide()
    {
        if (_powersliding)
        {
            _powerslideState = null;
            _powersliding = false;
            if (OnPowerSlideFinished != null)
            {
                OnPowerSlideFinished();
            }
            if (OnPowerSlideFinishAnimationTrigger != null)
            {
                OnPowerSlideFinishAnimationTrigger();
            }
        }
    }

    public bool CanQueuePowerSlide(float gameTime)
    {
        return !IsPowerSliding;
    }

    private IEnumerator DoPowerslideState()
    {
        _powerslideStartTime = UnityEngine.Time.time;
        float duration = 0f;
        duration = kConfigPowerslideDuration;
        if (MapManager.Share.IsParkourMode())
        {
            duration = KConfigSkatePowerslideDuration;
        }
        // Example: first advanced at time 10 in parkour mode, the loop yields until Time.time
        // reaches 10.8, then ends the slide.
        while (UnityEngine.Time.time < (_powerslideStartTime + duration))
        {
            yield return null;
        }
        AbortPowerSlide();
    }

    public void ResetState()
    {
        AbortPowerSlide();
    }

    /// <summary>
    /// Calling this while already sliding replaces the iterator and restarts the timing without
    /// raising the finished event.
    /// </summary>
    public void StartPowerslide()
    {
        _powersliding = true;
        if (OnPowerSlideInitiated != null)
        {
            OnPowerSlideInitiated();
        }
        _powerslideState = DoPowerslideState();
    }

    public void UpdateState()
    {
        if (_powersliding && (_powerslideState != null))
        {
            _powerslideState.MoveNext();
        }
    }

    public bool IsPowerSliding
    {
        get
        {
            return _powersliding;
        }
    }
}

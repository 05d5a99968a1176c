/*
 * Buffers one swipe at a time and applies it on a later ProcessQueueAction call. A newer accepted
 * swipe overwrites the queued one, and while an exclusive input is set only that direction is
 * accepted. Up jumps, down powerslides, and left or right slides lanes. A swipe whose
 * preconditions fail stays queued, while a jump swipe older than 0.4 s is discarded.
 */
using UnityEngine;

[System.Serializable]
public class PlayerInputHandler
{
	public System.Action<SwipeDir> OnExclusiveInputRecieved;

	private SwipeDir? _exclusiveInput;
    private SwipeDir? _queuedInput;
	private float _inputJumpQueueTime = 0.0f;

    public bool SwipesOnly { get; set; }

    public void ClearQueue()
    {
        _queuedInput = null;
    }

	public void ClearExclusiveInput()
	{
		_exclusiveInput = null;
	}

	public void SetExclusiveInput(SwipeDir input)
	{
		_exclusiveInput = input;
	}

	public static bool IsSwipe(SwipeDir input)
	{
		return input != SwipeDir.None;
	}

    public void QueueSwipe(SwipeDir dir)
    {
		QueueInputAction(dir);
    }

	private void QueueInputAction(SwipeDir action)
	{
		if (!_exclusiveInput.HasValue || (_exclusiveInput.Value == action))
		{
			if (IsSwipe(action))
			{
				_queuedInput = action;

				if (action == SwipeDir.Up)
				{
					// Timestamp ProcessQueueAction uses to drop jump swipes left waiting more than
					// 0.4 s.
					_inputJumpQueueTime = Time.time;
				}
			}
		}
	}

    public void ProcessQueueAction(float gameTime, PlayerShoot player, PlayerMotion motion)
    {
        if (_queuedInput.HasValue)
        {
            SwipeDir input = _queuedInput.Value;
            bool playerCanCancelMove = player.CanCancelMove();

			if ((input == SwipeDir.Up) && playerCanCancelMove)
			{
				if ((_inputJumpQueueTime + 0.4f) < Time.time)
				{
					_queuedInput = null;
				}
				// If we're on the ground, start the jump. 
				else if (this.CanJumpAndDown())
					player.OnJump();

				_queuedInput = null;
			}
			else if (input == SwipeDir.Down && !player.MovingToLane())
			{
				if (this.CanJumpAndDown())
				{
					player.slideState.StartPowerslide();
				}

				_queuedInput = null;
			}
			else if (input == SwipeDir.Left && playerCanCancelMove)
			{
				if (this.CanSlide())
					player.SlideLeft();
				_queuedInput = null;
			}
			else if (input == SwipeDir.Right && playerCanCancelMove)
			{
				if (this.CanSlide())
					player.SlideRight();
				_queuedInput = null;
			}


			// Fires on every call while the queued swipe matches the exclusive input, whether or
			// not a branch above used it.
			if (_exclusiveInput.HasValue && (_exclusiveInput.Value == input) && (OnExclusiveInputRecieved != null))
			{
				OnExclusiveInputRecieved(_exclusiveInput.Value);
			}
        }
    }

    /// <summary>
    /// Lane slides are refused on LandscapeScroll maps.
    /// </summary>
    private bool CanSlide() { return !MapManager.Share.CheckCurrentMapType(WorldType.LandscapeScroll); }
    private bool CanJumpAndDown() { return true; }
}

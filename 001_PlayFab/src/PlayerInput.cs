using UnityEngine;

public class PlayerInput : MonoBehaviour
{

	/// <summary>
	/// Time the first tap was released; the second press must begin within MaxTapUpLength of it.
	/// </summary>
	private float Tap1UpStart;	// start of "tap 1 up" state
	/// <summary>
	/// Time the second press began; it must be released within MaxTapDownLength to count.
	/// </summary>
	private float TapTwoStart;	// start of "tap 2 down" state

	public float MaxTapDownLength = 0.5f; // max amount of time for 2nd tap, 'down' portion
	public float MaxTapUpLength = 0.5f; // max amount of time in-between tap taps (1 down, 1 up, 2 down)

	public int PlayerID = 1;	// player 1 or 2

	public enum DirPress
	{
		NONE, LEFT, RIGHT, JUMP
	};

	public enum DoubleTapState
	{
		NO_PRESS, LEFT_TAP_1_DOWN, LEFT_TAP_1_UP, LEFT_TAP_2_DOWN,
		RIGHT_TAP_1_DOWN, RIGHT_TAP_1_UP, RIGHT_TAP_2_DOWN
	};

	private DoubleTapState tapState = DoubleTapState.NO_PRESS;

	private bool isLeftButtonDown { get; set; }
	private bool isRightButtonDown { get; set; }
	private bool isJumpButtonDown { get; set; }
	public bool PushFlag { get; set; }

	public virtual bool MoveLeft()
	{
		bool bPush = isLeftButtonDown || GlobalInput.GetLeft(PlayerID);
		return bPush;
	}

	public virtual bool MoveRight()
	{
		bool bPush = isRightButtonDown || GlobalInput.GetRight(PlayerID);
		return bPush;
	}

	/// <summary>
	/// A push comes from either an already detected double-tap or the device's push button;
	/// detection only advances when neither fires.
	/// </summary>
	public virtual bool Push(bool bMoveLeft, bool bMoveRight)
	{
		bool bPush = PushFlag;
		// PushFlag is set if we detect a double-tap from the device.
		// If it's set, we push now. Otherwise we check if we're
		// moving left or right and track for double tap for next time
		if (PushFlag)
		{
			PushFlag = false;
			// Consuming the flag also resets tracking so the same taps cannot produce a second
			// push.
			tapState = DoubleTapState.NO_PRESS;
		}
		else
		{
			bPush = GlobalInput.GetPush(PlayerID);
			if (!bPush)
			{
				DirPress dir = bMoveLeft ? DirPress.LEFT :
					(bMoveRight ? DirPress.RIGHT : DirPress.NONE);
				CheckForDoubleTap(dir);
			}
		}

		return bPush;
	}

	/// <summary>
	/// Called once per Push call, so timing resolution depends on how often Push is polled.
	/// </summary>
	private void CheckForDoubleTap(DirPress dir)
	{
		if (dir == DirPress.NONE)
		{
			if (tapState == DoubleTapState.LEFT_TAP_1_DOWN)
			{
				tapState = DoubleTapState.LEFT_TAP_1_UP;
				Tap1UpStart = Time.time;	// mark time, 2nd tap must take place within MaxTapUpLength
			}
			else if (tapState == DoubleTapState.RIGHT_TAP_1_DOWN)
			{
				tapState = DoubleTapState.RIGHT_TAP_1_UP;
				Tap1UpStart = Time.time;
			}
			else if (tapState == DoubleTapState.LEFT_TAP_1_UP)
			{
				// Timeout is checked only while no direction is held; a late second press still
				// advances to TAP_2_DOWN.
				float fUpTime = Time.time - Tap1UpStart;
				if (fUpTime > MaxTapUpLength)
				{
					tapState = DoubleTapState.NO_PRESS;     // didn't complete a double-tap fast enough, reset
				}
			}
			else if (tapState == DoubleTapState.RIGHT_TAP_1_UP)
			{
				float fUpTime = Time.time - Tap1UpStart;
				if (fUpTime > MaxTapUpLength)
				{
					tapState = DoubleTapState.NO_PRESS;     // didn't complete a double-tap fast enough, reset
				}
			}
			else if (tapState == DoubleTapState.LEFT_TAP_2_DOWN)
			{
				float fDownTime = Time.time - TapTwoStart;
				// Release of the second press: a hold longer than MaxTapDownLength resets without
				// pushing.
				PushFlag = (fDownTime <= MaxTapDownLength);     // valdid double tap!
				tapState = DoubleTapState.NO_PRESS;
			}
			else if (tapState == DoubleTapState.RIGHT_TAP_2_DOWN)
			{
				float fDownTime = Time.time - TapTwoStart;
				PushFlag = (fDownTime <= MaxTapDownLength);     // valdid double tap!
				tapState = DoubleTapState.NO_PRESS;
			}
		}
		else
		{
			// moving left or right: our state machine
			// for double tap detection
			switch (tapState)
			{
				case DoubleTapState.NO_PRESS:
					// start tracking
					InitDoubleTapTracking(dir);

					break;

				// Holding the same direction keeps the state; only the opposite direction restarts
				// tracking.
				case DoubleTapState.LEFT_TAP_1_DOWN:
					// start tracking again if not same dir we're moving in
					if (dir == DirPress.RIGHT)
					{
						InitDoubleTapTracking(dir);
					}

					break;

				case DoubleTapState.LEFT_TAP_1_UP:
					if (dir == DirPress.RIGHT)
					{
						// start tracking again if not same dir we're moving in
						InitDoubleTapTracking(dir);
					}
					else
					{
						tapState = DoubleTapState.LEFT_TAP_2_DOWN;
						TapTwoStart = Time.time;    // mark possible double tap time
					}

					break;

				case DoubleTapState.LEFT_TAP_2_DOWN:
					// start tracking again if not same dir we're moving in
					if (dir == DirPress.RIGHT)
					{
						InitDoubleTapTracking(dir);
					}

					break;

				case DoubleTapState.RIGHT_TAP_1_DOWN:
					// start tracking again if not same dir we're moving in
					if (dir == DirPress.LEFT)
					{
						InitDoubleTapTracking(dir);
					}

					break;

				case DoubleTapState.RIGHT_TAP_1_UP:
					if (dir == DirPress.LEFT)
					{
						// start tracking again if not same dir we're moving in
						InitDoubleTapTracking(dir);
					}
					else
					{
						tapState = DoubleTapState.RIGHT_TAP_2_DOWN;
						TapTwoStart = Time.time;
					}

					break;

				case DoubleTapState.RIGHT_TAP_2_DOWN:
					// start tracking again if not same dir we're moving in
					if (dir == DirPress.LEFT)
					{
						InitDoubleTapTracking(dir);
					}

					break;
			}
		}
	}

	private void InitDoubleTapTracking(DirPress dir)
	{
		if (dir != DirPress.NONE)
		{
			if (dir == DirPress.LEFT)
			{
				tapState = DoubleTapState.LEFT_TAP_1_DOWN;
			}
			else
			{
				tapState = DoubleTapState.RIGHT_TAP_1_DOWN;
			}
		}
	}

	public virtual bool Jump()
	{
		bool bPush = isJumpButtonDown || GlobalInput.GetJump(PlayerID);
		if (bPush)
		{
			// Jumping cancels any half-finished double-tap.
			tapState = DoubleTapState.NO_PRESS;   // clear move left/right mode if on
		}
		return bPush;
	}

	public virtual bool Dunk()
	{
		return false;
	}

	public void OnLeftButtonDown()
	{
		isLeftButtonDown = true;
	}

	public void OnLeftButtonUp()
	{
		isLeftButtonDown = false;
	}

	public void OnRightButtonDown()
	{
		isRightButtonDown = true;
	}

	public void OnRightButtonUp()
	{
		isRightButtonDown = false;
	}

	public void OnJumpButtonDown()
	{
		isJumpButtonDown = true;
	}

	public void OnJumpButtonUp()
	{
		isJumpButtonDown = false;
	}

	void Start()
	{
	}
}

/*
 * Turns button states read from InputManager each frame into the controller's input values (x, y
 * and the jump flags) plus balloon, push/pull and interact flags. Start subscribes to the
 * controller's animation events so the latest CharacterState can gate and cancel running. While
 * running, MoveLeft and MoveRight ramp the size of x from 0.5 to 1 over runSpeedDelay seconds,
 * restarting when direction flips; collisions, triggers off the pass-through layer and idle states
 * reset that timer.
 */
using UnityEngine;

public class SimpleCharacterInput : RaycastCharacterInput
{
	public bool alwaysRun;
	private bool running;

	public bool m_BalloonHeld;
	public bool m_BalloonStart;
	public bool m_BalloonEnd;
	public bool m_PushPull;
	public bool m_PushPullEnd;
	public bool m_Interact;
	public bool m_StopInteraction;
	public float runSpeedDelay;
	private float runSpeedTimer;
	private bool transition;
	private float previousX;
	public bool isAllowtoRun = true;
	public float stopTimerThreshold = 0.2f;

	private bool left, right;

	private CharacterState currentState;

	protected RaycastCharacterController m_Controller;

	private bool m_IsMovementEnabled = true;

	/// <summary>
	/// Setups event handlers for controller
	/// </summary>
	private void Start()
	{
		m_Controller = GetComponent<RaycastCharacterController>();
		m_Controller.CharacterAnimationEvent += CharacterAnimationEvent;
	}

	/// <summary>
	/// What a bloody mess this can get to...
	/// </summary>
	private void Update()
	{
		// Do not do anything if we are dancing!
		if(Time.timeScale != 0  &&  isAllowtoRun && m_Controller.State != CharacterState.DANCING)
		{
			// Inputs are rebuilt from zero each processed frame; when the guard above fails, the
			// previous frame's values stay in place.
			jumpButtonHeld = false;
			jumpButtonDown = false;
			x = 0;
			y = 0;

			right = InputManager.Instance.GetButton("Right");
			left = InputManager.Instance.GetButton("Left");

			m_BalloonHeld = InputManager.Instance.GetButton("Jump");
			m_BalloonStart = InputManager.Instance.GetButtonDown("Jump");
			m_BalloonEnd = InputManager.Instance.GetButtonUp("Jump");
			m_Interact = InputManager.Instance.GetButtonDown("Interact");
			m_StopInteraction = InputManager.Instance.GetButtonDown("Back");
			// Pushing pulling override
			m_PushPull = InputManager.Instance.GetButton("Run");
			m_PushPullEnd = InputManager.Instance.GetButtonUp("Run");

			bool runButton = InputManager.Instance.GetButton("Run");

			// Running only starts from the walking or running state, so Run pressed while idle or
			// airborne waits for one of those states; releasing Run stops it in any state.
			if (m_Controller.movement.m_RunEnabled)
			{
				if (!running)
				{
					if (runButton)
					{
						if (currentState == CharacterState.WALKING || currentState == CharacterState.RUNNING)
						{
							running = true;
							transition = true;
							runSpeedTimer = 0;
						}
					}
				}
				else
				{
					if (!runButton)
					{
						running = false;
						transition = false;
						runSpeedTimer = 0;
					}
				}
			}

			if (InputManager.Instance.GetButton("Up"))
			{
				y = 1;
			}
			else if (InputManager.Instance.GetButton("Down"))
			{
				y = -1;
			}

			if (InputManager.Instance.GetButton("Jump"))
			{
				jumpButtonHeld = true;
				
				// Jumping during the speed ramp drops out of running, so it resumes only once the
				// character walks or runs again with Run held.
				if (transition)
				{
					transition = false;
					running = false;
				}

				if (InputManager.Instance.GetButtonDown("Jump"))
				{
					jumpButtonDown = true;
				}
				else
				{
					jumpButtonDown = false;
				}
			}
			else
			{
				jumpButtonDown = false;
			}

			// With both directions held, MoveRight runs last and its x wins.
			if (left)
			{
				MoveLeft();
			}
			if (right)
			{
				MoveRight();
			}

			// Inputs are still read so previousX and running keep tracking, but the movement,
			// jump, balloon-held and push/pull values are cleared.
			if (!m_IsMovementEnabled)
			{
				x = 0;
				y = 0;
				jumpButtonDown = false;
				jumpButtonHeld = false;

				m_BalloonHeld = false;
				m_PushPull = false;
				m_PushPullEnd = false;
			}
		}
	}

	private void Zero()
	{
		left = false;
		right = false;
		
		x = 0;
		y = 0;
	}

	private void Left()
	{
		left = true;
    }
    private void Right()
	{
		right = true;
    }

	private void MoveLeft()
    {
        // Unity's Mathf.Sign returns 1 for zero, so a left press before any movement, while
        // previousX is still 0, also restarts the ramp.
        if (Mathf.Sign(previousX) == 1)
        {
            transition = true;
            runSpeedTimer = 0;
        }
        if (running)
        {
            float speed = 2f;
            if (transition && runSpeedDelay > 0)
            {
                // Linear blend from 1 to 2: with runSpeedDelay 0.4 and runSpeedTimer 0.2, speed is
                // 0.5*1 + 0.5*2 = 1.5, giving x = -0.75. The timer advances after use, so the
                // first ramp frame moves at walking speed.
                speed = (1 - (runSpeedTimer / runSpeedDelay)) * 1 + (runSpeedTimer / runSpeedDelay) * 2;

                runSpeedTimer += RaycastCharacterController.FrameTime;
                if (runSpeedTimer >= runSpeedDelay)
                {
                    transition = false;
                    runSpeedTimer = 0;
                }
            }
            x = -0.5f * speed;
        }
        else
        {
            x = -0.5f;
        }
        previousX = x;
    }
    private void MoveRight()
    {
        if (Mathf.Sign(previousX) == -1)
        {
            transition = true;
            runSpeedTimer = 0;
        }
        if (running)
        {
            float speed = 2f;
            if (transition && runSpeedDelay > 0)
            {
                speed = (1 - (runSpeedTimer / runSpeedDelay)) * 1 + (runSpeedTimer / runSpeedDelay) * 2;

                runSpeedTimer += RaycastCharacterController.FrameTime;
                if (runSpeedTimer >= runSpeedDelay)
                {
                    transition = false;
                    runSpeedTimer = 0;
                }
            }
            x = 0.5f * speed;
        }
        else
        {
            x = 0.5f;
        }
        previousX = x;
    }

    private void Down()
	{
		y = -1;
	}

	private void Up()
	{
		y = 1;
	}

	private void Jump()
	{
		if (!jumpButtonDown)
		{
			jumpButtonDown = true;
			// Invoke finds JumpZero by name, so renaming that method silently stops the reset; the
			// 0.01 second delay keeps the press visible briefly.
			Invoke("JumpZero", 0.01f);
		}
	}

	private void JumpZero()
	{
		jumpButtonHeld = false;
		jumpButtonDown = false;
	}

	private void Run()
	{
		if (m_Controller.movement.m_RunEnabled)
		{
			// If we are not already running...
			if (!running)
			{
				transition = true;
			}

			running = true;

			// Doubles a walking-speed x of 0.5 or -0.5 to full running speed; mid-ramp values are
			// left alone.
			if (Mathf.Abs(x) == 0.5)
			{
				x = x * 2;
			}
		}

		// Kinda bodging this in here...
		m_PushPull = true;
		m_PushPullEnd = false;
	}

	private void Stop()
	{
		transition = false;
		running = false;
		
		// Kinda bodging this in here...
		m_PushPull = false;
		m_PushPullEnd = true;

		if (Mathf.Abs(x) == 1)
		{
			x = x/2;
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		runSpeedTimer = 0;
	}

	private void OnTriggerEnter(Collider collider)
	{
		// Triggers on the controller's pass-through layer do not restart the run ramp.
		if (collider.gameObject.layer != m_Controller.passThroughLayer)
		{
			runSpeedTimer = 0;
		}
	}

	public void CharacterAnimationEvent(CharacterState state, CharacterState previousState)
    {
		currentState = state;

		switch (state)
		{
			case CharacterState.WALKING:
				break;
			case CharacterState.RUNNING:
				break;
			case CharacterState.AIRBORNE:
				break;
			case CharacterState.JUMPING:
				break;
			case CharacterState.DOUBLE_JUMPING:
				break;
			case CharacterState.FALLING:
				break;
			// Any state outside walking, running and the airborne states cancels running; holding
			// Run while walking or running starts it again.
			default:
				runSpeedTimer = 0;
				running = false;
				break;
		}
    }

	public void EnableMovement(bool isMovementEnabled)
	{
		m_IsMovementEnabled = isMovementEnabled;
	}
}

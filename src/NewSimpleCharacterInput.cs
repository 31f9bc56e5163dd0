/*
 * Reads named buttons from InputManager each frame and turns them into the inherited movement
 * fields (x, y, moveVector, jump flags, runningMultiplier) plus public action flags that other
 * components read. Update does all of this only when time is running and isAllowtoRun is true;
 * otherwise every field keeps the value from the last frame that read input. Running works as a
 * small state machine: pressing Run, or reversing direction through MoveLeft and MoveRight, starts
 * a transition that ramps runningMultiplier from 1 to 2 over runSpeedDelay. The movement-disabled
 * mask runs at the end of Update, so it overrides whatever was read. The private Left, Right,
 * Jump, Run and Stop methods set the same fields directly, without reading buttons.
 */
using UnityEngine;

/// <summary>
/// Converts keyboard input into variables that the character movement script can read per frame.
/// </summary>
public class NewSimpleCharacterInput : RaycastCharacterInput
{
    /// <summary>
    /// When false, Update reads nothing, so the flags and axes stay frozen at their last values.
    /// </summary>
    public bool isAllowtoRun = true;
    public bool alwaysRun = false;
    bool running = false;
    public bool m_BalloonHeld;
    public bool m_BalloonStart;
    public bool m_BalloonEnd;
    public bool m_PushPull;
    public bool m_PushPullEnd;
    public bool m_Interact;
    public bool m_StopInteraction;
    public bool m_Shoot;
    public bool m_VehicleBooster;
    public bool m_VehicleBoosterDown;
    public bool m_VehicleBoosterUp;
    public float stopTimerThreshold = 0.2f;
    /// <summary>
    /// Seconds the multiplier takes to ramp from 1 to 2. At zero or below the ramp is skipped and
    /// running gives 2 at once.
    /// </summary>
    public float runSpeedDelay = 0f;
    float runSpeedTimer = 0f;
    bool transition = false;
    /// <summary>
    /// Last x set by MoveLeft or MoveRight. It starts at 0, and Mathf.Sign(0) is 1, so the first
    /// MoveLeft from rest counts as a reversal.
    /// </summary>
    float previousX = 0f;
    /// <summary>
    /// Set through EnableMovement and applied only at the end of Update.
    /// </summary>
    bool m_IsMovementEnabled = true;

    bool left = false;
    bool right = false;
    CharacterState currentState;

    void Update()
    {
        if (Time.timeScale == 0.0f)
        {
            // If the game is paused or a modal window is open, zero out the input
        }
        else if (isAllowtoRun == false)
        {
            // Do nothing, move along
        }
        else
        {
            // Cleared every frame so that only buttons held this frame count. x and y are rebuilt
            // below from the direction buttons.
            jumpButtonHeld = false;
            jumpButtonDown = false;
            this.x = 0f;
            this.y = 0f;

            right = InputManager.Instance.GetButton("Right");
            left = InputManager.Instance.GetButton("Left");

            m_BalloonHeld = InputManager.Instance.GetButton("Jump");
            m_BalloonStart = InputManager.Instance.GetButtonDown("Jump");
            m_BalloonEnd = InputManager.Instance.GetButtonUp("Jump");

            m_Interact = InputManager.Instance.GetButtonDown("Interact");

            m_StopInteraction = InputManager.Instance.GetButtonDown("Back");

            // Shoot, push/pull and running all come from the same "Run" button.
            m_Shoot = InputManager.Instance.GetButton("Run");

            m_VehicleBooster = InputManager.Instance.GetButton("VehicleBooster");
            m_VehicleBoosterDown = InputManager.Instance.GetButtonDown("VehicleBooster");
            m_VehicleBoosterUp = InputManager.Instance.GetButtonUp("VehicleBooster");

            m_PushPull = InputManager.Instance.GetButton("Run");
            m_PushPullEnd = InputManager.Instance.GetButtonUp("Run");

            bool isRunPressed = InputManager.Instance.GetButton("Run");

            // Edge detection: running turns on at the press and off at the release, and each
            // change restarts the ramp timer.
            if (!running)
            {
                if (isRunPressed)
                {
                    running = true;
                    transition = true;
                    runSpeedTimer = 0f;
                }
            }
            else if (!isRunPressed)
            {
                running = false;
                transition = false;
                runSpeedTimer = 0f;
            }

            if (running)
            {
                // We can run, up the speed multiplier
                runningMultiplier = 2f;

                // Check if there's a transition
                if (transition)
                {
                    // There's a transition, update the multiplier and timer
                    if (runSpeedDelay > 0f)
                    {
                        // Linear blend from 1x to 2x, taken before the timer advances. For
                        // example, with delay 0.5 and timer 0.25 the result is 0.5*1 + 0.5*2 =
                        // 1.5. The first frame of a ramp always gives 1.
                        runningMultiplier = (((runSpeedDelay - runSpeedTimer) / runSpeedDelay) * 1f) + ((runSpeedTimer / runSpeedDelay) * 2f);
                        runSpeedTimer += RaycastCharacterController.FrameTime;

                        // If the timer is done and we're supposed to run, finish the transition
                        if (runSpeedTimer >= runSpeedDelay)
                        {
                            transition = false;
                            runSpeedTimer = 0f;
                        }
                    }
                }
            }
            else
            {
                runningMultiplier = 1f;
            }

            // Up wins when Up and Down are held together.
            if (InputManager.Instance.GetButton("Up"))
            {
                y = 1;
            }
            else if (InputManager.Instance.GetButton("Down"))
            {
                y = -1;
            }

            if (InputManager.Instance.GetButton("WeaponUp"))
            {
                m_WeaponY = 1;
            }
            else if (InputManager.Instance.GetButton("WeaponDown"))
            {
                m_WeaponY = -1;
            }
            else
            {
                m_WeaponY = 0;
            }

            // Holding both Left and Right cancels to 0 here, but the x field still ends at 0.5,
            // because MoveRight runs after MoveLeft.
            Vector2 _moveVector = new Vector2(0f, y);
            if (right)
            {
                ++_moveVector.x;
            }
            if (left)
            {
                --_moveVector.x;
            }
            moveVector = _moveVector;

            if (InputManager.Instance.GetButton("Jump"))
            {
                jumpButtonHeld = true;

                // Jumping during a run ramp drops running for this frame. If Run is still held,
                // the next frame starts a fresh ramp with the timer at 0.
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

            if (left)
            {
                MoveLeft();
            }
            if (right)
            {
                MoveRight();
            }

            // This needs to go last!
            if (!m_IsMovementEnabled)
            {
                x = 0f;
                y = 0f;
                jumpButtonDown = false;
                jumpButtonHeld = false;
                m_BalloonHeld = false;
                m_PushPull = false;
                m_PushPullEnd = false;
                m_Shoot = false;
                m_WeaponY = 0;
                m_VehicleBooster = false;
                m_VehicleBoosterDown = false;
                m_VehicleBoosterUp = false;
            }
        }
    }

    /// <summary>
    /// Clears the direction flags and axes but leaves previousX, so the next move still compares
    /// against the old direction.
    /// </summary>
    void Zero()
    {
        left = false;
        right = false;

        x = 0f;
        y = 0f;
    }

    void Left()
    {
        left = true;
    }

    void Right()
    {
        right = true;
    }

    void MoveLeft()
    {
        // Check to see if we're starting a transition
        if (Mathf.Sign(previousX) == 1f)
        {
            transition = true;
            runSpeedTimer = 0f;
        }

        x = -.5f;
        previousX = x;
    }

    void MoveRight()
    {
        // Check to see if we're starting a transition
        if (Mathf.Sign(previousX) == -1f)
        {
            transition = true;
            runSpeedTimer = 0f;
        }
        
        x = .5f;
        previousX = x;
    }

    void Down()
    {
        y = -1;
    }

    void Up()
    {
        y = 1;
    }

    /// <summary>
    /// Sets the down flag and schedules JumpZero 0.01 s later through Invoke. The guard stops a
    /// second schedule while the flag is still set.
    /// </summary>
    void Jump()
    {
        if (!jumpButtonDown)
        {
            jumpButtonDown = true;

            Invoke("JumpZero", .01f);
        }
    }

    void JumpZero()
    {
        jumpButtonHeld = false;
        jumpButtonDown = false;
    }

    /// <summary>
    /// Doubles a walking x of ±0.5 to ±1. Any other x is left unchanged.
    /// </summary>
    void Run()
    {
        if (!running)
        {
            transition = true;
        }

        running = true;

        // Speed check
        if (Mathf.Abs(x) == .5)
        {
            x *= 2f;
        }

        m_PushPull = true;
        m_PushPullEnd = false;
    }

    /// <summary>
    /// Halves a running x of ±1 back to ±0.5 and marks the end of push/pull.
    /// </summary>
    void Stop()
    {
        transition = false;

        running = false;

        m_PushPull = false;
        m_PushPullEnd = true;

        // Speed check
        if (Mathf.Abs(x) == 1)
        {
            x /= 2f;
        }
    }

    /// <summary>
    /// Restarts the ramp timer without changing whether a transition is active.
    /// </summary>
    public void ResetRunTimer()
    {
        runSpeedTimer = 0f;
    }

    public void EnableMovement(bool isMovementEnabled)
    {
        m_IsMovementEnabled = isMovementEnabled;
    }
}

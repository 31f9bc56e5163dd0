/*
 * Moves a camera rig each frame so that a followed character, or a fixed target named in the
 * active trigger's properties, stays inside a dead-zone rectangle, while a child transform named
 * "Camera" carries an eased offset for idle zoom-in and a vertical look offset. The character is
 * either the assigned RaycastCharacterController or components found beside the camera change
 * trigger manager. LateUpdate drives everything: it measures target velocity, runs the follow,
 * recenter or collision mode to get a wanted speed, blends the rig speed toward it and raycasts
 * walls. It then moves the rig and updates the look-ahead, child offset and vertical offset.
 * Settings come from CurrentProperties, so a trigger change swaps limits and speeds and starts a
 * recenter.
 */
using UnityEngine;

/// <summary>
/// Camera follow.
/// This component is added to the parent of the camera. Another
/// camera component is part of the child camera component.
/// </summary>
public class CameraFollow4 : MonoBehaviour 
{
	public CameraFollowProperties m_Properties;

	public RaycastCharacterController player; // Character to follow, if null, use the settings from the current camera change trigger manager instead..

	/// <summary>
	/// Stays at -1 until a look-ahead switch is pending; DoOverheadOffset commits the new offset on
	/// the frame this countdown crosses from zero or above to below zero.
	/// </summary>
	private float m_OverheadTimerInX = -1;
	private float m_OverheadTimerInY = -1;
	public float m_OverheadSpeedThresholdX;
	public float m_OverheadSpeedThresholdY;

	public float m_TargetVelocityRecenterSpeedRatio = 0.1f; // How targetVelocity added to recenter speed affects the recenter speed
	public float m_TargetVelocityRecenterSpeedIncreaseThreshold = 5f;

	public LayerMask m_LayerToCollideWith; // Layer which the camera track player's desired position along..

	public CameraChangeTriggerManager m_CameraChangeManager;

	public bool m_TransitionUsingCos;

	/// <summary>
	/// Found by name in Start and used by Reset, LateUpdate and the zoom factor, so the rig needs a
	/// child named "Camera".
	/// </summary>
	Transform childCamera; // Child camera component

	/// <summary>
	/// Local position of the child camera before the vertical offset is added;
	/// UpdateChildCameraOffset eases it toward m_TargetOffset.
	/// </summary>
	Vector3 m_ChildCameraOffset;

	/// <summary>
	/// Set by Recenter to 1 / RecenterTime, so a RecenterTime of 0.5 gives a base speed of 2 per
	/// unit of distance.
	/// </summary>
	float m_RecenterSpeed;

	/// <summary>
	/// Counts down while a vertical direction is held with no horizontal input; the vertical offset
	/// starts only once it reaches zero.
	/// </summary>
	float m_VerticalOffsetTimer = 0f;

	/// <summary>
	/// Uses the active trigger's properties, taken from the character if one is assigned, otherwise
	/// from the manager, and falls back to m_Properties when there is no trigger.
	/// </summary>
	CameraFollowProperties CurrentProperties
	{
		get
		{
			if (player != null)
			{
				if (player.CameraTrigger != null)
					return player.CameraTrigger.m_CameraProperties;
				else
					return m_Properties;
			}
			else if (m_CameraChangeManager != null)
			{
				if (m_CameraChangeManager.CameraTrigger != null)
					return m_CameraChangeManager.CameraTrigger.m_CameraProperties;
				else
					return m_Properties;
			}
			return m_Properties;
		}
	}

	/// <summary>
	/// Returns the assigned controller, else the NewRaycastCharacterController cached from the
	/// manager in Awake.
	/// </summary>
	public MonoBehaviour Player
	{
		get
		{
			if (player != null)
				return player;
			return m_Player;
		}
	}

	void Awake()
	{
		if (player != null)
			m_TargetPreviousPosition = player.transform.position;
		else if (m_CameraChangeManager != null)
		{
			// Without an assigned character, the manager's object stands in for it: its position
			// seeds the previous position and its sibling components are cached for speed, state
			// and input reads.
			m_TargetPreviousPosition = m_CameraChangeManager.transform.position;
			m_Player = m_CameraChangeManager.GetComponent<NewRaycastCharacterController>();
			m_PlayerMovement = m_CameraChangeManager.GetComponent<GroundMovement>();
			m_PlayerJump = m_CameraChangeManager.GetComponent<AirMovement>();
			m_PlayerFlying = m_CameraChangeManager.GetComponent<FlyingMovement>();
			m_PlayerStateManager = m_CameraChangeManager.GetComponent<ControllerStateManager>();
			m_Input = m_CameraChangeManager.GetComponent<NewSimpleCharacterInput>();
		}
	}

	// Use this for initialization
	void Start () 
	{
		childCamera = transform.Find("Camera");

		// Reset snaps the rig onto the target and writes childCamera, so it must follow the Find
		// call.
		Reset ();

		// Taken after Reset has placed the child, this world z is the reference for m_ZoomFactor;
		// a child at this z gives a factor of 1.
		m_StartZ = childCamera.position.z; // store for original zoom value
		m_InitialZoom = transform.position.z; // Store for original zoom value
		m_ChildCameraOffset = CurrentProperties.Offset;

		m_FitToScreen = GetComponent<FitToScreen>();
		// The component is disabled here, but its multiplier is still read every LateUpdate.
		if (m_FitToScreen != null)
			m_FitToScreen.enabled = false;


		// Hands this component to the character's health component through its m_Camera field.
		if (player != null)
			player.GetComponent<SimpleHealth>().m_Camera = this;
		else if (m_CameraChangeManager != null)
			m_CameraChangeManager.GetComponent<PlayerHealth>().m_Camera = this;

		// With an assigned character m_Player stays null, so the vehicle component is only looked
		// up in the manager case.
		if (m_Player != null)
			m_VehicleMovement = m_Player.GetComponent<VehicleMovement>();

	}

	enum CameraFollowState
	{
		e_Follow,	// Player is in view, hence no panning of the camera view (except in overhead mode)
		e_Recenter,	// Changing cameratrigger manager
		e_Collision	// Hitting a wall
	}

	CameraFollowState m_CurrentState;

	bool m_OverheadInX;
	bool m_OverheadInY;

	/// <summary>
	/// Per axis, Previous and Target are the endpoints of the look-ahead easing, Current is the
	/// eased value that shifts the dead-zone limits, and Temporary holds the offset chosen at a
	/// switch until its delay expires.
	/// </summary>
	float m_PreviousOverheadOffsetInX;
	float m_TargetOverheadOffsetInX;
	float m_CurrentOverheadOffsetInX;
	float m_TemporaryOverheadOffsetInX;

	float m_PreviousOverheadOffsetInY;
	float m_TargetOverheadOffsetInY;
	float m_CurrentOverheadOffsetInY;
	float m_TemporaryOverheadOffsetInY;

	float m_OverheadTransitionTimerInX;
	float m_OverheadTransitionTimerInY;

	Vector3 m_CameraPositionBeforeRecenter;
	Vector3 m_ChildCameraPositionBeforeRecenter;

	/// <summary>
	/// World position being followed, refreshed by GetTargetPosition each LateUpdate.
	/// </summary>
	Vector3 m_TargetPosition;
	Vector3 m_CollisionNormal;

	Vector3 m_CollisionPoint;

	/// <summary>
	/// Unit direction of the last wall hit, or zero once no wall lies within 2 units along it;
	/// speed along it is removed outside collision mode.
	/// </summary>
	Vector3 m_LastCollisionDirection;

	/// <summary>
	/// Shared by DoRecenter and DoCollision to detect the frame the current speed turns against the
	/// wanted direction; set to -1 on entering either mode so the first frame cannot end it.
	/// </summary>
	float m_PreviousTargetDotProduct;
	
	float m_InitialZoom;

	float m_ZoomFactor; // Multiplier when zoomed in/out

	float m_StartZ;

	FitToScreen m_FitToScreen;

	// LateUpdate is called once per frame
	void LateUpdate () 
	{
		if (m_FitToScreen != null)
		{
			Vector3 position = transform.position;
			// Keeps the rig's z at the starting z divided by the FitToScreen multiplier, for
			// example -10 / 2 = -5, and does so even while the game is paused.
			position.z = m_InitialZoom / m_FitToScreen.FitToScreenMultiplier;
			transform.position = position;
		}

		// If scene paused, don't move camera..
		if (Time.timeScale == 0.0f)
			return;

		// Get current Z, which controls zoom factor..
		m_ZoomFactor = childCamera.transform.position.z / m_StartZ;


		// The zoom factor just computed, for example -15 / -10 = 1.5, scales the dead-zone limits,
		// look-ahead offsets and vertical offset used below.
		GetTargetPosition();

		// When no character supplies a frame time it stays 0, so the velocity keeps last frame's
		// value and neither the speed blend nor the movement changes anything.
		m_FrameTime = 0;

		if (player != null)
			m_FrameTime = player.RealFrameTime;
		else if (m_Player != null)
			m_FrameTime = m_Player.RealFrameTime;

		if (m_FrameTime != 0)
		{
			// For example, moving 0.5 units in a 0.05 second frame gives 10 units per second.
			m_TargetVelocity = (m_TargetPosition - m_TargetPreviousPosition) / m_FrameTime;
			// While a vehicle is driven, its rigidbody velocity replaces the measured one.
			if (m_Player != null && m_VehicleMovement.enabled)
			{
				if (m_VehicleMovement.Vehicle != null)
				{
					Rigidbody body = m_VehicleMovement.Vehicle.GetComponent<Rigidbody>();
					if (body != null)
						m_TargetVelocity = body.velocity;
				}
			}

		}

		// A trigger change reported by the character or manager starts a recenter before the mode
		// update, and the flag is cleared so it runs once per change.
		if (player != null)
		{
			if (player.ChangedCameraTrigger == true)
			{
				Recenter ();
				player.ChangedCameraTrigger = false;
			}
		}
		else if (m_CameraChangeManager != null)
		{
			if (m_CameraChangeManager.ChangedCameraTrigger)
			{
				Recenter ();
				m_CameraChangeManager.ChangedCameraTrigger = false;
			}
		}

		// Each mode sets m_TargetSpeed, except the cosine recenter, which places the rig directly;
		// blending and movement below are shared.
		switch (m_CurrentState)
		{
		case CameraFollowState.e_Recenter:
			DoRecenter ();
			break;
		case CameraFollowState.e_Follow:
			DoFollow ();
			break;
		case CameraFollowState.e_Collision:
			DoCollision ();
			break;
		}



		// Uses the flag left by last frame's DoOverheadOffset, which runs later in this method.
		if (m_OverheadInY)
			m_TargetSpeed *= 2; // Speed up camera if player is flying up/down

		float cameraAcceleration = CurrentProperties.m_CameraAcceleration;
        
		// A zero current speed also counts, so starting from rest uses the doubled rate too.
		if (Vector3.Dot(m_CurrentSpeed, m_TargetSpeed) <= 0)
			cameraAcceleration *= 2.0f; // Double acceleration when we are hitting the other way..
            
		// Vector3.Lerp clamps its factor to 1; an acceleration of 5 at 0.05 seconds moves a
		// quarter of the way to the target speed this frame.
		m_CurrentSpeed = Vector3.Lerp(m_CurrentSpeed, m_TargetSpeed, cameraAcceleration * m_FrameTime);

		// Outside collision mode, motion into the last wall is removed and the step is raycast,
		// which may switch to collision mode.
		if (m_CurrentState != CameraFollowState.e_Collision)
		{
			// If our current speed is in the same direction as the last collision, remove this component from it..
			if (Vector3.Dot(m_CurrentSpeed, m_LastCollisionDirection) > 0)
				m_CurrentSpeed -= Vector3.Dot(m_CurrentSpeed, m_LastCollisionDirection) * m_LastCollisionDirection;

			CheckTargetSpeedForCollision();
		}


		transform.position += m_CurrentSpeed * m_FrameTime;

		// The idle zoom-in only runs when following a character, not a fixed target.
		if (CurrentProperties.target == null)
			DoZoomInOnPlayer();

		// The switch is decided before the easing update, so a committed change starts easing in
		// the same frame.
		DoOverheadOffset();



		UpdateLimitsForOverhead();

		if (player != null)
			m_PlayerPreviousVelocityX = player.ActualVelocity.x;
		else if (m_Player != null)
			m_PlayerPreviousVelocityX = m_Player.ActualVelocity.x;


		UpdateChildCameraOffset();


		// Stored after every use this frame so the next frame's velocity spans one frame.
		m_TargetPreviousPosition = m_TargetPosition;

		if (m_Input != null)
		{
			bool setToNeutral = true;
			// The vertical look offset only builds with no horizontal input and jump released;
			// otherwise it eases back to zero.
			if (m_Input.X == 0 && m_Input.jumpButtonHeld == false)
			{
				if (m_Input.Y != 0)
				{
					// A fresh press restarts the wait, so a press shorter than
					// m_TimeBeforeVerticalOffset leaves the offset at zero.
					if (m_PreviousInputY == 0)
						m_VerticalOffsetTimer = CurrentProperties.m_TimeBeforeVerticalOffset;
					m_VerticalOffsetTimer -= FrameTimeManager.FrameTime;
					if (m_VerticalOffsetTimer <= 0)
					{
						// Eases toward plus or minus m_OffsetWhenHoldingVerticalDirection by the
						// input's sign; amount and speed come from m_Properties, not the trigger's
						// properties.
						m_VerticalOffset = Mathf.Lerp(m_VerticalOffset, Mathf.Sign(m_Input.Y) * m_Properties.m_OffsetWhenHoldingVerticalDirection, m_Properties.m_VerticalOffsetSpeed * FrameTimeManager.FrameTime);
						setToNeutral = false;
					}
				}
				m_PreviousInputY = m_Input.Y;
			}
			if (setToNeutral)
				m_VerticalOffset = Mathf.Lerp(m_VerticalOffset, 0, m_Properties.m_VerticalOffsetSpeed * FrameTimeManager.FrameTime);


		}
		// Added along the rig's up axis and scaled by zoom, on top of the base offset eased by
		// UpdateChildCameraOffset.
		childCamera.localPosition = m_ChildCameraOffset + transform.up * m_VerticalOffset * m_ZoomFactor;

	}

	/// <summary>
	/// The linear recenter asks for a speed proportional to the distance to the target; the cosine
	/// version sets the rig position from the offset clock.
	/// </summary>
	void DoRecenter()
	{
		if (m_TransitionUsingCos == false)
		{
			Vector3 toTarget = m_TargetPosition - transform.position;
			toTarget.z = 0;

			float thisDotProduct = Vector3.Dot(toTarget, m_CurrentSpeed);
			// Ends when the dot product turns negative after being zero or above, meaning the
			// camera passed the target or its speed points away from it.
			if (thisDotProduct < 0 && m_PreviousTargetDotProduct >= 0)
			{
				m_CurrentState = CameraFollowState.e_Follow;
			}
			else
			{
				float speed = m_RecenterSpeed;

				// Target motion along the recenter direction adds speed: RecenterTime 0.5 gives 2,
				// a target moving away at 10 units per second adds 10 * 0.1 = 1, so 4 units of
				// distance ask for a speed of 12.
				float targetVelocity = Vector3.Dot (toTarget.normalized, m_TargetVelocity);
				
				speed += targetVelocity * m_TargetVelocityRecenterSpeedRatio;
				
				m_TargetSpeed = toTarget * speed;
			}
			m_PreviousTargetDotProduct = thisDotProduct;
		}
		else
		{
			Vector3 position = m_TargetPosition;
			
			position.z = transform.position.z;
			// Reads the offset clock that Recenter started and UpdateChildCameraOffset counts
			// down, so rig and child offset finish together.
			float value = m_OffsetTimer/m_OffsetDuration;
			value = Mathf.Clamp01(value);
			// A full timer gives cos(0) = 1 and leaves the rig where the recenter began; at half
			// time the start still has weight 0.71; at zero the rig reaches the target, keeping
			// its own z.
			float cos = Mathf.Cos ((1 - value) * Mathf.PI * 0.5f);
			
			transform.position = Vector3.Lerp(position, m_CameraPositionBeforeRecenter, cos);
			
			
			if (m_OffsetTimer <= 0)
				m_CurrentState = CameraFollowState.e_Follow;
		}
	}

	/// <summary>
	/// Speed is the distance by which the target lies outside the rectangle, times cameraSpeed, so
	/// inside it the camera stays still.
	/// </summary>
	void DoFollow()
	{
		// Limits are relative camera's position at the "center" of its target/screen.

		m_TargetSpeed = Vector3.zero;

		Vector3 newSpeed = Vector3.zero;

		Vector3 toTarget = m_TargetPosition - transform.position;
		toTarget.z = 0;

		// Subtracting the look-ahead offset shifts the rectangle: with rightLimit 2 and an offset
		// of 1, following starts at 1, keeping the camera one unit further ahead.
		float right = CurrentProperties.rightLimit - m_CurrentOverheadOffsetInX;
		float left = CurrentProperties.leftLimit - m_CurrentOverheadOffsetInX;
		float top = CurrentProperties.upperLimit - m_CurrentOverheadOffsetInY;
		float bottom = CurrentProperties.lowerLimit - m_CurrentOverheadOffsetInY;

		// For example rightLimit 2, zoom 1.5 and a target 4 units right gives 4 - 3 = 1 unit over,
		// times cameraSpeed.
		if (toTarget.x > right * m_ZoomFactor)
		{
			newSpeed.x = toTarget.x - right * m_ZoomFactor;
		}
		else if (toTarget.x < left * m_ZoomFactor)
		{
			newSpeed.x = toTarget.x - left * m_ZoomFactor;
		}

		if (toTarget.y > top * m_ZoomFactor)
		{
			newSpeed.y = toTarget.y - top * m_ZoomFactor;
		}
		else if (toTarget.y < bottom * m_ZoomFactor)
		{
			newSpeed.y = toTarget.y - bottom * m_ZoomFactor;
		}

		m_TargetSpeed = newSpeed * CurrentProperties.cameraSpeed;
	}

	/// <summary>
	/// Moves the rig toward the wall plane through the hit point, along its normal with z removed,
	/// and returns to follow once the speed turns away from that direction.
	/// </summary>
	void DoCollision()
	{
		// If player has hit a wall, track the wall, only recenter after a while..

		Vector3 startToPoint = transform.position - m_CollisionPoint;
		// Foot of the perpendicular from the rig to the wall plane.
		Vector3 projectedPoint = transform.position - Vector3.Dot (startToPoint, m_CollisionNormal) * m_CollisionNormal;

		Vector3 vectorBack = projectedPoint - transform.position;

		vectorBack.z = 0;
		
		float thisDotProduct = Vector3.Dot(vectorBack, m_CurrentSpeed);
		if (thisDotProduct < 0 && m_PreviousTargetDotProduct >= 0)
		{
			m_CurrentState = CameraFollowState.e_Follow;
		}
		else
		{
			m_TargetSpeed = vectorBack * CurrentProperties.cameraSpeed;
		}
		m_PreviousTargetDotProduct = thisDotProduct;
	}

	/// <summary>
	/// Each change between idle and moving arms a delay, or cancels one still running; when the
	/// delay runs out the child offset eases to the zoom-in offset if still idle, or back to the
	/// normal offset.
	/// </summary>
	void DoZoomInOnPlayer()
	{
		bool changeOffset = false;
		if (player != null)
		{
			changeOffset = Mathf.Abs (player.ActualVelocity.x) < player.maxSpeedForIdle;
		}
		else if (m_Player != null)
		{
			bool vehicleEnabled = m_VehicleMovement.enabled;
			// Never idle while a vehicle is active.
			changeOffset = vehicleEnabled == false && Mathf.Abs(m_TargetVelocity.x) < m_PlayerMovement.m_Movement.m_MaxSpeedForIdle;
		}
		// The countdown runs before this frame's edge is handled, so a delay armed now starts
		// counting next frame.
		if (m_OffsetReversionTimer > 0)
		{
			m_OffsetReversionTimer -= m_FrameTime;
			if (m_OffsetReversionTimer <= 0)
			{
				if (changeOffset)
				{
					Vector3 newOffset = CurrentProperties.m_ZoomInOffset;
					// The x of the zoom-in offset is replaced by the rig-to-target horizontal
					// distance at that moment.
					newOffset.x = m_TargetPosition.x - transform.position.x;
					ChangeCameraOffset(newOffset, 0, CurrentProperties.m_OffsetDurationWhenIdle);
				}
				else
				{
					ChangeCameraOffset(CurrentProperties.Offset, 0, CurrentProperties.m_OffsetDurationWhenIdle);
				}
			}
		}
		if (changeOffset)
		{
			if (m_PreviousOffsetChangeInput == false)
			{
				if (m_OffsetReversionTimer <= 0)
				{
					m_OffsetReversionTimer = CurrentProperties.m_OffsetDelayWhenIdle;
				}
				else
				{
					// A change while a delay is running cancels it, so a stop or start shorter
					// than the delay changes no offset.
					m_OffsetReversionTimer = 0;
				}
			}
		}
		else
		{
			if (m_PreviousOffsetChangeInput == true) // Get into running state
			{
				if (m_OffsetReversionTimer <= 0)
				{
					m_OffsetReversionTimer = CurrentProperties.m_OffsetDelayWhenMoving; // now let's hold on to current offset, until time revert back to original..
				}
				else
				{
					m_OffsetReversionTimer = 0;
				}
			}
		}
		m_PreviousOffsetChangeInput = changeOffset;
	}

	/// <summary>
	/// Decides per axis when look-ahead switches on or off, with hysteresis, then after a delay
	/// commits the offset chosen at the switch and starts easing to it.
	/// </summary>
	void DoOverheadOffset()
	{
		float newOverheadTargetOffsetX;
		newOverheadTargetOffsetX = 0;

		bool previousOverheadValueInY = m_OverheadInY;


		Vector3 toTarget = (m_TargetPosition - transform.position);

		float playerMaxVelocityX = 0;
		
		if (player != null)
		{
			playerMaxVelocityX = player.movement.walkSpeed;
		}
		else if(m_Player != null)
		{
			playerMaxVelocityX = m_PlayerMovement.m_Movement.m_WalkSpeed;
			if (m_VehicleMovement.enabled)
			{
				if (m_VehicleMovement.Vehicle != null)
				{
					playerMaxVelocityX = m_VehicleMovement.Vehicle.MaxSpeed;
				}
			}
		}

		// With walk speed 6, look-ahead turns on once the target is beyond rightLimit on either
		// side and faster than 3, and off only at 1.5 or slower, so it does not flicker near one
		// speed.
		if ((!m_OverheadInX && Mathf.Abs(toTarget.x) > (CurrentProperties.rightLimit * m_ZoomFactor) && Mathf.Abs (m_TargetVelocity.x) > playerMaxVelocityX * 0.5f)
		    || (m_OverheadInX && Mathf.Abs(m_TargetVelocity.x) <= playerMaxVelocityX * 0.25f))
		{
			m_OverheadInX = !m_OverheadInX;
			if (m_OverheadInX)
				newOverheadTargetOffsetX += Mathf.Sign(m_TargetVelocity.x) * CurrentProperties.overheadTargetOffsetX * m_ZoomFactor;
			m_OverheadTimerInX = CurrentProperties.m_OverheadDelayInX;
			m_TemporaryOverheadOffsetInX = newOverheadTargetOffsetX;
		}
		
		float previousOverheadTimerInX = m_OverheadTimerInX;

		m_OverheadTimerInX -= m_FrameTime;
		// Commits once, on the frame the countdown crosses zero; the timer then keeps falling
		// until the next switch.
		if (previousOverheadTimerInX >= 0 && m_OverheadTimerInX < 0)
		{
			m_OverheadTransitionTimerInX = CurrentProperties.m_TransitionTimeInX;

			m_PreviousOverheadOffsetInX = m_TargetOverheadOffsetInX;
			m_TargetOverheadOffsetInX = m_TemporaryOverheadOffsetInX;

			// Reversing from a nonzero offset uses the turn-around transition time instead.
			if (m_PreviousOverheadOffsetInX != 0)
				m_OverheadTransitionTimerInX = CurrentProperties.m_TransitionTimeWhenTurningAround;
		}


		float newOverheadTargetOffsetInY;
		newOverheadTargetOffsetInY = 0;


		float playerMaxVelocityY = 0;
		
		if (player != null)
		{
			playerMaxVelocityY = Mathf.Abs(player.movement.terminalVelocity);
			if (player.State == CharacterState.FLYING_BALLOON)
				playerMaxVelocityY = Mathf.Abs(player.movement.m_FlyingSpeed);
		}
		else if (m_Player != null)
		{
			playerMaxVelocityY = Mathf.Abs(m_PlayerJump.m_Jump.m_TerminalVelocity);
			if (m_PlayerStateManager.State == CharacterState.FLYING_BALLOON)
				playerMaxVelocityY = Mathf.Abs(m_PlayerFlying.m_Flying.m_FlyingSpeed);
		}
		
		bool controllerSlopeSliding = false;
		bool controllerPreviousSlopeSliding = false;
		if (player != null)
		{
			controllerSlopeSliding = player.State == CharacterState.SLOPE_SLIDING;
			controllerPreviousSlopeSliding = player.PreviousState == CharacterState.SLOPE_SLIDING;
		}
		else if (m_Player != null)
		{
			controllerSlopeSliding = m_PlayerStateManager.State == CharacterState.SLOPE_SLIDING;
			controllerPreviousSlopeSliding = m_PlayerStateManager.PreviousState == CharacterState.SLOPE_SLIDING;
		}
		
		// Slope sliding switches on vertical look-ahead when there is no fixed target.
		if (   (!m_OverheadInY && (((toTarget.y > (CurrentProperties.upperLimit * m_ZoomFactor) || toTarget.y < (CurrentProperties.lowerLimit * m_ZoomFactor)) && Mathf.Abs (m_TargetVelocity.y) > playerMaxVelocityY * 0.75f)
		        || (CurrentProperties.target == null && controllerSlopeSliding)))
		    ||
		    (m_OverheadInY && ((controllerPreviousSlopeSliding && Mathf.Abs(m_TargetVelocity.y) <= playerMaxVelocityY * 0.5f)
			                   || (CurrentProperties.target != null && controllerSlopeSliding))))
		{
			// The condition turns vertical look-ahead on above 75% of fall or flying speed outside
			// the vertical limits, or when slope sliding with no fixed target, and off at half
			// speed after slope sliding, or when slope sliding with a fixed target.
			m_OverheadInY = !m_OverheadInY;
			if (m_OverheadInY)
				newOverheadTargetOffsetInY += Mathf.Sign(m_TargetVelocity.y) * CurrentProperties.overheadTargetOffsetY * m_ZoomFactor;
			m_OverheadTimerInY = CurrentProperties.m_OverheadDelayInY;
			m_TemporaryOverheadOffsetInY = newOverheadTargetOffsetInY;

			if (m_OverheadInY && previousOverheadValueInY)
				m_OverheadTimerInY = 0;

		}
        
		float previousOverheadTimerInY = m_OverheadTimerInY;
		
		m_OverheadTimerInY -= m_FrameTime;
		if (previousOverheadTimerInY >= 0 && m_OverheadTimerInY < 0)
		{
			m_OverheadTransitionTimerInY = CurrentProperties.m_TransitionTimeInY;
			
			m_PreviousOverheadOffsetInY = m_TargetOverheadOffsetInY;
			// Takes the vertical offset chosen when the look-ahead last switched.
			m_TargetOverheadOffsetInY = m_TemporaryOverheadOffsetInY;
			
			if (m_PreviousOverheadOffsetInY != 0)
				m_OverheadTransitionTimerInY = CurrentProperties.m_TransitionTimeWhenTurningAround;
		}

	}

	/// <summary>
	/// Eases each axis's look-ahead on a cosine curve as its timer runs down: 1 keeps the previous
	/// offset, 0.5 gives the midpoint, 0 reaches the target.
	/// </summary>
	void UpdateLimitsForOverhead()
	{
		m_OverheadTransitionTimerInX -= m_FrameTime;
		// The divisor stays m_TransitionTimeInX after a turn-around, so a longer turn-around time
		// holds the previous offset until the timer drops below it.
		float value = m_OverheadTransitionTimerInX / CurrentProperties.m_TransitionTimeInX;
		value = Mathf.Clamp01 (value);
		float cosValue1 = (Mathf.Cos (value * Mathf.PI) + 1) * 0.5f;
		m_CurrentOverheadOffsetInX = Mathf.Lerp (m_PreviousOverheadOffsetInX, m_TargetOverheadOffsetInX, cosValue1);


		m_OverheadTransitionTimerInY -= m_FrameTime;
		float value2 = m_OverheadTransitionTimerInY / CurrentProperties.m_TransitionTimeInY;
		value2 = Mathf.Clamp01 (value2);
		float cosValue2 = (Mathf.Cos (value2 * Mathf.PI) + 1) * 0.5f;
		m_CurrentOverheadOffsetInY = Mathf.Lerp (m_PreviousOverheadOffsetInY, m_TargetOverheadOffsetInY, cosValue2);
	}


	float m_PlayerPreviousVelocityX;

	bool m_ChangingOffset;
	bool m_PreviousOffsetChangeInput;
	
	/// <summary>
	/// Draws the dead-zone rectangle around the rig in the editor, without zoom or look-ahead
	/// adjustment.
	/// </summary>
	void OnDrawGizmos() 
	{

			Vector3 pointA = Vector3.zero;
			Vector3 pointB = Vector3.zero;

			pointA.x = transform.position.x + CurrentProperties.rightLimit;
			pointA.y = transform.position.y + CurrentProperties.lowerLimit;

			pointB.x = transform.position.x + CurrentProperties.leftLimit;
			pointB.y = pointA.y;

			Gizmos.DrawLine(pointA, pointB);

			pointA = pointB;
			pointB.y = transform.position.y + CurrentProperties.upperLimit;

			Gizmos.DrawLine(pointA, pointB);

			pointA = pointB;
			pointB.x = transform.position.x + CurrentProperties.rightLimit;
			
			Gizmos.DrawLine(pointA, pointB);

			pointA = pointB;
			pointB.y = transform.position.y + CurrentProperties.lowerLimit;
			
			Gizmos.DrawLine(pointA, pointB);
	}

	/// <summary>
	/// Eases the child offset back to the trigger's Offset over RecenterTime and drops pending
	/// look-ahead switches; committed look-ahead offsets keep their values.
	/// </summary>
	public void Recenter()
	{
		ChangeCameraOffset(CurrentProperties.Offset, 0, CurrentProperties.RecenterTime);



		m_OverheadInX = false;
		m_OverheadInY = false;
		m_OverheadTimerInX = -1;
		m_OverheadTimerInY = -1;

		m_CurrentState = CameraFollowState.e_Recenter;
		if (m_TransitionUsingCos == false)
		{
			m_RecenterSpeed = 1f/CurrentProperties.RecenterTime;
			GetTargetPosition();

			// Below should cause m_TargetVelocity to be zero, to avoid extra speed and to store the correct m_TargetPreviousPosition value in the next LateUpdate..
			m_TargetPreviousPosition = m_TargetPosition;
			m_TargetVelocity = Vector3.zero;

			// Lets the first DoRecenter frame pass its exit test.
			m_PreviousTargetDotProduct = -1;
		}
		else
		{
			// The cosine recenter eases from here and places the rig directly, so speed is
			// cleared.
			m_CameraPositionBeforeRecenter = transform.position;
			m_CurrentSpeed = Vector3.zero;
			m_TargetSpeed = Vector3.zero;

		}
		
		
	}

	/// <summary>
	/// Snaps the rig onto the target keeping its z, puts every offset at the trigger's Offset with
	/// no vertical offset, stops movement and returns to follow mode.
	/// </summary>
	public void Reset ()
	{
		GetTargetPosition();
		Vector3 position = m_TargetPosition;
		position.z = transform.position.z;
		transform.position = position;

		m_OriginOffset = CurrentProperties.Offset;
		m_TargetOffset = CurrentProperties.Offset;
		m_TemporaryTargetOffset = m_TargetOffset;
		m_ChildCameraOffset = CurrentProperties.Offset;

		m_VerticalOffset = 0;
		childCamera.localPosition = CurrentProperties.Offset;

		m_CurrentSpeed = Vector3.zero;
		m_CurrentState = CameraFollowState.e_Follow;
	}

	/// <summary>
	/// A fixed target in the current properties wins over the character; with neither character nor
	/// manager the old target stays.
	/// </summary>
	void GetTargetPosition()
	{

		if (player != null)
			m_TargetPosition = CurrentProperties.target != null ? CurrentProperties.target.transform.position : player.transform.position;
		else if (m_CameraChangeManager != null)
			m_TargetPosition = CurrentProperties.target != null ? CurrentProperties.target.transform.position : m_CameraChangeManager.transform.position;
	}

	/// <summary>
	/// During a change, waits out the delay while easing toward the previous target, then follows a
	/// cosine curve from origin to new target over the duration; otherwise eases toward the target
	/// at OffsetSpeed.
	/// </summary>
	void UpdateChildCameraOffset()
	{
		if (m_ChangingOffset)
		{
			float previousDelayTimer = m_OffsetDelayTimer;
			m_OffsetDelayTimer -= m_FrameTime;
			if (m_OffsetDelayTimer <= 0)
			{
				// The origin is retaken when the delay ends, so the curve starts where the delayed
				// easing left the child.
				if (previousDelayTimer > 0)
					m_OriginOffset = m_ChildCameraOffset;

				m_OffsetTimer -= m_FrameTime;
				float value = m_OffsetTimer/m_OffsetDuration;

				value = Mathf.Clamp01 (value);
				// A full timer gives 0 and the origin; zero gives 1 and the target.
				float cos = (Mathf.Cos (value * Mathf.PI) + 1) * 0.5f;

				m_ChildCameraOffset = Vector3.Lerp (m_OriginOffset, m_TargetOffset, cos);
				
				if (m_OffsetTimer <= 0)
					m_ChangingOffset = false;
			}
			else
			{
				m_ChildCameraOffset = Vector3.Lerp (m_ChildCameraOffset, m_TemporaryTargetOffset, CurrentProperties.OffsetSpeed * m_FrameTime);
			}
        }
        else
			m_ChildCameraOffset = Vector3.Lerp (m_ChildCameraOffset, m_TargetOffset, CurrentProperties.OffsetSpeed * m_FrameTime);

		

	}


	Vector3 m_OriginOffset;
	Vector3 m_TargetOffset;
	Vector3 m_TemporaryTargetOffset;

	float m_OffsetTimer;
	float m_OffsetDuration;

	float m_OffsetDelayTimer;
	float m_OffsetReversionTimer;

	/// <summary>
	/// Keeps the old target as the goal during the delay and starts the curve from the current
	/// offset; every call here passes a delay of 0.
	/// </summary>
	void ChangeCameraOffset(Vector3 newOffset, float delay, float duration)
	{
		m_TemporaryTargetOffset = m_TargetOffset;

		m_TargetOffset = newOffset;
		m_OffsetDelayTimer = delay;
		m_OffsetTimer = duration;
		m_OffsetDuration = duration;

		m_OriginOffset = m_ChildCameraOffset;
		m_ChangingOffset = true;
	}


	Vector3 m_CurrentSpeed;
	Vector3 m_TargetSpeed;

	Vector3 m_TargetPreviousPosition;
	Vector3 m_TargetVelocity;

	void CheckTargetSpeedForCollision()
	{
		RaycastHit hit;

		float speedMagnitude = Vector3.Magnitude(m_CurrentSpeed * m_FrameTime);

		// The ray starts 0.1 behind the rig and reaches 0.1 past this frame's step; the rig still
		// moves this frame, and collision mode takes over next frame.
		if (speedMagnitude > 0 && Physics.Raycast (transform.position - m_CurrentSpeed.normalized * 0.1f, m_CurrentSpeed.normalized, out hit, speedMagnitude + 0.1f, m_LayerToCollideWith.value) )
		{
			m_CollisionNormal = hit.normal;
			m_CollisionPoint = hit.point;
			m_CurrentState = CameraFollowState.e_Collision;
			m_PreviousTargetDotProduct = -1;

			m_LastCollisionDirection = m_CurrentSpeed.normalized;
		}

		else if (!Physics.Raycast (transform.position, m_LastCollisionDirection, out hit, 2, m_LayerToCollideWith.value) )
		{
			// With no wall within 2 units along the last hit direction, motion that way is allowed
			// again.
			m_LastCollisionDirection = Vector3.zero;
		}
	}


	/// <summary>
	/// Offset along the rig's up axis from holding a vertical direction, before zoom scaling.
	/// </summary>
	float m_VerticalOffset;

	float m_PreviousInputY = 0;

	// Access to other components..
	NewRaycastCharacterController m_Player;
	GroundMovement m_PlayerMovement;
	AirMovement m_PlayerJump;
	FlyingMovement m_PlayerFlying;
	ControllerStateManager m_PlayerStateManager;
	NewSimpleCharacterInput m_Input;

	/// <summary>
	/// This frame's time step, 0 when no character provides one; movement and timers use it, except
	/// the vertical offset, which uses FrameTimeManager.FrameTime.
	/// </summary>
	float m_FrameTime;

	VehicleMovement m_VehicleMovement;

}

/*
 * Moves a raycast-driven character, either the player or an enemy as chosen by its GameObject tag,
 * once per frame from LateUpdate. LateUpdate samples grounding and then runs either the ledge-hang
 * routine, the ladder-top routine, or the normal path of DoCrouch, MoveInXDirection and
 * MoveInYDirection. Those methods move the transform directly and request states through the State
 * setter, which keeps the highest-ranked request unless ForceSetCharacterState has fixed one.
 * UpdateAnimation then commits the state, raises CharacterAnimationEvent and a game event, and
 * clears the request. Fields such as velocity, jumpCount, myParent and the grounded flags carry
 * over between frames, so the call order inside LateUpdate matters.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaycastCharacterController : MonoBehaviour
{	
	/// <summary>
	/// Receives the state just committed and the state it replaced; UpdateAnimation raises it with
	/// the pair in that order.
	/// </summary>
	public delegate void CharacterControllerEventDelegate(CharacterState state, CharacterState previousState);
	/// <summary>
	/// Raised from UpdateAnimation when the committed state changes, on every frame while
	/// sendAnimationEventsEachFrame is set, and once on a frame where autoJumpEnabled is true.
	/// </summary>
	public event CharacterControllerEventDelegate CharacterAnimationEvent;

	/// <summary>
	/// Downward rays. Grounding is true when any one of them hits. Entry 0 also supplies the snap
	/// distance for landings, the enemy probe length and the squash checks, so the array must hold
	/// at least one collider.
	/// </summary>
	public RaycastCollider[] feetColliders;
	/// <summary>
	/// Upward rays for ceiling hits and crouch clearance. Entry 0 sets the snap distance after a
	/// ceiling hit and the ladder-jump clearance test, so the array must not be empty.
	/// </summary>
	public RaycastCollider[] headColliders;
	/// <summary>
	/// Horizontal rays. Awake picks the highest-offset ray for each direction as the ledge-hang and
	/// wall-slide probe, and entry 0 gives the snap distance used when a horizontal sweep is
	/// blocked.
	/// </summary>
	public RaycastCollider[] sides;
	/// <summary>
	/// Normal movement tuning; read through the movement property, which swaps in
	/// m_InvincibleMovement while invincible.
	/// </summary>
	public MovementDetails m_Movement;
	public MovementDetails m_InvincibleMovement;
	/// <summary>
	/// Normal jump tuning; read through the jump property. Some landing code writes jump.drag and
	/// jump.canDoubleJump, which changes whichever set is active at that moment.
	/// </summary>
	public JumpDetails m_Jump;
	public JumpDetails m_InvincibleJump;
	public WallDetails wall;
	public SlopeDetails slopes;
	public ClimbDetails climbing;
	public LedgeDetails ledgeHanging;
	public CrouchDetails crouch;
	/// <summary>
	/// Selects which axis keeps moving while stunTimer runs: NONE moves both,
	/// STOP_INPUT_AND_Y_MOVEMENT still moves in X, STOP_INPUT_AND_X_MOVEMENT still moves in Y, and
	/// any other value freezes both calls in LateUpdate.
	/// </summary>
	public StunType stun;
	/// <summary>
	/// Layer indices, not masks. Every ray shifts them as 1 &lt;&lt; layer before combining them
	/// into a mask.
	/// </summary>
	public int backgroundLayer;
	public int passThroughLayer;
	public int climableLayer;
	/// <summary>
	/// When true, UpdateAnimation raises the event every frame even if the state is unchanged.
	/// Balloon flight turns it on so the balloon sub-states reach the animator.
	/// </summary>
	public bool sendAnimationEventsEachFrame;

	public bool controllerActive = true;
	/// <summary>
	/// Extra reach added to each foot ray in the once-per-frame grounded tests. A larger value
	/// keeps the character grounded over small gaps and bumps.
	/// </summary>
	public float groundedLookAhead = 0.25f;
	public float m_OnPlatformCollisionVerticalMargin = 0.5f;

	private HitBox m_HitBox;
	public RaycastCharacterInput characterInput;
	/// <summary>
	/// Holds the X input that MoveInXDirection ended with after all its overrides, not the raw
	/// stick value.
	/// </summary>
	private float m_PreviousCharacterInputX;
	public DirectionChecker directionChecker;

	/// <summary>
	/// Read on every access, so a change of m_Invincible partway through a frame changes every
	/// later read of walk speed, drag or terminal velocity in that same frame.
	/// </summary>
	public MovementDetails movement { get { return m_Invincible ? m_InvincibleMovement : m_Movement; } }
	public JumpDetails jump { get { return m_Invincible ? m_InvincibleJump : m_Jump; } }
	/// <summary>
	/// Set in Awake to the background layer plus the "Enemy" layer, so most probes detect enemies
	/// as solid hits and then route them to enemy handling.
	/// </summary>
	protected int BackgroundLayerMask { get; set; }

	/// <summary>
	/// Static, so one value is shared by every controller. Update copies the latest nonzero value
	/// into m_UnpausedTimeScale, which RealFrameTime uses while m_IgnorePause is set.
	/// </summary>
	private static float m_TimeScale = 1.0f;
	public static float TimeScale { get { return m_TimeScale; } set { m_TimeScale = value; } }

	[System.Serializable]
	public class SmokeDetails
	{
		public Transform smallSmoke;
		public ParticleEmitter m_SmokeBig;
		public ParticleEmitter m_InvincibleSmokeBig;
		public Transform m_JumpSmoke;
		public Transform smallSmokeTransform;
		public float m_JumpSmokeTime = 0.5f;
	}
	public SmokeDetails m_Smoke;
	/// <summary>
	/// Picks the emitter from the set for the current invincibility; SwitchInvincible stops the old
	/// emitter and restarts the new one so the swap does not drop emission.
	/// </summary>
	public ParticleEmitter smokeBig { get { return m_Invincible ? m_Smoke.m_InvincibleSmokeBig : m_Smoke.m_SmokeBig; } }
	/// <summary>
	/// The jump-smoke instance last taken from the pool; it is deactivated when m_JumpSmokeTimer
	/// reaches zero in LateUpdate.
	/// </summary>
	private Transform m_InstantiatedJumpSmoke;
	private float m_JumpSmokeTimer;
	[HideInInspector]
	public bool instantiateBigSmoke;
	/// <summary>
	/// Set once the small walking smoke has been spawned, so only one puff is spawned per stretch
	/// of walking. It is cleared when the character goes idle.
	/// </summary>
	[HideInInspector]
	public bool instantiateSmoke;
	[HideInInspector]
	public bool onSlipperyPlatform;
	[HideInInspector]
	public bool onRotatingPlatform;


	/// <summary>
	/// True while a gravity field rules this character. It switches rays, movement and rotation
	/// from world up/down to the field's direction.
	/// </summary>
	private bool m_AlteredGravity;
	public bool AlteredGravity { get { return m_AlteredGravity; } }

	/// <summary>
	/// A field the character has entered while another field still holds it. It is applied once the
	/// current field is left or dismounted.
	/// </summary>
	private GravityField m_PotentialGravityField;
	private GravityField m_GravityField;
	public GravityField GravityField { get { return m_GravityField; } }
	/// <summary>
	/// Example: with Physics.gravity.y = -9.81 and a field modifier of 0.5 this returns 4.905.
	/// Outside a field it is always the plain magnitude.
	/// </summary>
	public float GravityStrength
	{
		get
		{
			float gravity = Mathf.Abs(Physics.gravity.y);
			if (m_AlteredGravity)
			{
				gravity *= m_GravityField.m_GravityModifier;
			}
			return gravity;
		}
	}
	/// <summary>
	/// Inside a field the direction comes from the field at the current position, so it can change
	/// as the character moves around it.
	/// </summary>
	public Vector3 GravityDirection
	{
		get
		{
			if (m_AlteredGravity)
			{
				return m_GravityField.GetGravityFieldDirection(myTransform.position);
			}
			else
			{
				return Vector3.down;
			}
		}
	}

	private bool m_IsPushed;
	/// <summary>
	/// Only a false-to-true change plays the stun sound and lets go of a ledge. A character caught
	/// mid ledge-climb is moved to its hit box position so it is not left inside the ledge. Setting
	/// false only clears the flag.
	/// </summary>
	public bool IsPushed { get { return m_IsPushed; }  set
		{
			if (value && !m_IsPushed)
			{
				PlayOneShotSound(m_Stun.m_StunSound);
				if (isLedgeHanging)
				{	
					isLedgeHanging = false;
					if (State == CharacterState.LEDGE_CLIMBING)
					{
						myTransform.position = m_HitBox.transform.position;
					}
				}
			}
			m_IsPushed = value; }
	}
	public Vector3 PushedAwayDirection { get; set; }

	/// <summary>
	/// Depth recorded in Awake. Enemies are pinned to it every frame, and MoveInXDirection steers a
	/// grounded player back to it after it drifts.
	/// </summary>
	private float m_InitialZ;
	/// <summary>
	/// Equals m_InitialZ while no depth correction is running. Otherwise it holds the depth where
	/// the correction started, and MoveInXDirection compares against it to pick a rotation
	/// direction.
	/// </summary>
	private float m_ZBeforeReset;

	/// <summary>
	/// A camera trigger entered while m_CameraTrigger was still occupied. It takes over when the
	/// current trigger is exited.
	/// </summary>
	private CameraChangeTrigger m_PotentialCameraTrigger;
	private CameraChangeTrigger m_CameraTrigger;
	/// <summary>
	/// Set to true whenever the camera trigger changes. Nothing shown clears it, so a reader is
	/// expected to reset it.
	/// </summary>
	public bool ChangedCameraTrigger { get; set; }
	public CameraChangeTrigger CameraTrigger { get { return m_CameraTrigger; } }

	/// <summary>
	/// Height used to work out the launch speed for a jump off a slippery platform, by v = sqrt(2 *
	/// g * h).
	/// </summary>
	[HideInInspector]
	public float jumpHeight;
	[HideInInspector]
	public float jumpDrag;
	/// <summary>
	/// Holds jump.drag to restore on the next landing after a jump off a slippery platform, and is
	/// zeroed at that landing.
	/// </summary>
	[HideInInspector]
	public float jumpDragBuffer;
	[HideInInspector]
	public bool jumpingOutOfSlipperyPlatform;
	[HideInInspector]
	public bool landOnSlipperyPlatform;

	/// <summary>
	/// Ground angle in degrees, kept in 0..360 relative to the current gravity and computed in
	/// MoveInYDirection. Values near 0 or 360 are flat; values up to 180 slope one way and values
	/// above 180 slope the other way.
	/// </summary>
	private float actualSlope;

	/// <summary>
	/// Horizontal speed below which the character counts as standing still. It is used for the
	/// idle, edge-idle and balloon-hover decisions.
	/// </summary>
	public float maxSpeedForIdle = 0.1f;
	/// <summary>
	/// Cleared when the ground is steeper than slopes.maxRotation. While false, landing effects are
	/// skipped and the character is pushed back down the slope.
	/// </summary>
	public bool isStable = true;

	/// <summary>
	/// Set when something presses down on a grounded player. Crouching is then forced, and
	/// DoSquashDeath runs when crouchDyingTimer expires.
	/// </summary>
	private bool isCrouchDying;
	public float crouchDyingTime = 2;
	private float crouchDyingTimer;

	[HideInInspector]
	public bool isRepelled;
	/// <summary>
	/// Counts down in LateUpdate while isRepelled is set. Horizontal input is ignored until it
	/// reaches zero.
	/// </summary>
	public float repelledTime;

	/// <summary>
	/// Written only at the end of the balloon block in LateUpdate, so it holds the last frame's
	/// grounding. MoveInXDirection compares against it to detect the frame of landing.
	/// </summary>
	private bool m_PreviousGrounded;
	private bool m_IsGrounded;
	/// <summary>
	/// Same test as m_IsGrounded but ignoring the climbable layer. It drives jump resets, the win
	/// state and dancing, which must not start while on a ladder.
	/// </summary>
	private bool m_IsGroundedExcludeClimbables;
	public bool Grounded { get { return m_IsGrounded; } }
	[HideInInspector]
	public bool onBouncingPlatform;
	[HideInInspector]
	public bool jumpingOutOfBouncingPlatform;
	/// <summary>
	/// The configured double-jump ability, copied in Awake. Each landing writes it back into
	/// jump.canDoubleJump, which undoes any temporary disabling.
	/// </summary>
	[HideInInspector]
	public bool canDoubleJumpBuffer;

	private Transform instantiatedSmoke;

	[System.Serializable]
	public class ParticlesSoundsDetails
	{
		public Transform popParticles;
		public AudioClip popSound;
		public List<AudioClip> footsteps;
		public AudioClip landingFootsteps;
		public Transform landingParticles;
		public Transform landingParticlesPosition;
		public AudioClip jumpSound;
		public AudioClip doubleJumpSound;
		public AudioClip headbumpSound;
		public AudioClip m_HeadButtGroundSound;
		public AudioClip m_HeadButtBeginningSound;
		public GameObject m_HeadButtParticlesPrefab;
		public ParticleEmitter m_HeadButtStateParticles;
		public AudioClip m_ButtShakeSound;
		public AudioClip m_IdleSleepSound;
		public ParticleEmitter m_IdleSleepParticles;
		public AudioClip m_SlopeSlideSound;
		public AudioClip m_SlopeSlideLoopSound;
		public GameObject m_SlopeSlideHitParticlesPrefab;
		public AudioClip m_CollectItemSound;
		public AudioClip m_IdleEdgeSound;
		public float footstepDurationWalking = 0.3f;
		public float footstepDurationRunning = 0.1f;
	}
	public ParticlesSoundsDetails m_ParticlesSounds;

	/// <summary>
	/// Index of the next footstep clip. It wraps modulo the list length, so the clips play in turn.
	/// </summary>
	private int footStepToPlay;
	private float footstepTimer;

	[HideInInspector]
	public bool hasWon;
	[HideInInspector]
	public bool startWinAnim;

	/// <summary>
	/// Velocity at the end of the last LateUpdate. Balloon flight compares against it to flag a
	/// start or a reversal of movement as a transition.
	/// </summary>
	[HideInInspector]
	public float previousVelocityX;
	[HideInInspector]
	public float previousVelocityY;

	/// <summary>
	/// Read by UpdateAnimation and MoveInYDirection, and cleared in every active LateUpdate right
	/// after UpdateAnimation, so a true value lasts for one frame only.
	/// </summary>
	[HideInInspector]
	public bool autoJumpEnabled;

	// Platforms
	private Platform myParent;
	/// <summary>
	/// Platform under the grabbed ledge. DoLedgeHang calls its DoAction each frame so moving ledges
	/// keep working; LateUpdate clears it whenever the character is not hanging.
	/// </summary>
	private Platform m_PlatformLedgeHangingOn;

	// Ledge Hang
	private Transform m_LedgeHangingTransform;
	/// <summary>
	/// Hang position in the local space of the grabbed collider's transform. Converting it back
	/// every frame lets the character follow a moving or rotating ledge.
	/// </summary>
	private Vector3 m_LedgeHangingOffset;
	/// <summary>
	/// The end point of the ledge climb, in the same local space as m_LedgeHangingOffset. It is
	/// equal to that offset when no climb-up height was found.
	/// </summary>
	private Vector3 m_LedgeClimbingTopOffset;

	// Climb
	protected Transform myTransform;
	/// <summary>
	/// Local rotation from Awake; Reset restores it.
	/// </summary>
	private Quaternion m_InitialRotation;

	// Platform interaction.
	private GameObject m_CurrentObjectStoodOn;
	/// <summary>
	/// Cached platform of the last collider sent to GetPlatform, so repeated probes of the same
	/// collider skip the component lookup.
	/// </summary>
	private Platform m_InteractedPlatform;
	private Collider m_InteractedPlatformCollider;
	/// <summary>
	/// Movement of the platform since its fixed update. Foot rays are shifted by its negative so a
	/// platform that moves between physics steps is not read as a gap.
	/// </summary>
	private Vector3 m_PlatformTranslation;

	// Framerate calculations.
	protected float frameTime;

	// Character movement.
	private Vector3 velocity;
	/// <summary>
	/// Measured velocity from the actual change in position, so it includes platform carrying,
	/// snapping and push-outs that velocity does not.
	/// </summary>
	private Vector2 m_ActualVelocity;
	private Vector3 m_PreviousPosition;
	/// <summary>
	/// 0 when the character can ground-jump, 1 after a ground jump (double jump and held-jump boost
	/// allowed), and 2 after a double, wall, rope or ledge jump or a ledge grab, which blocks
	/// further jumps until it is reset on the ground.
	/// </summary>
	private int jumpCount;
	/// <summary>
	/// Time the jump button has been held in this jump. Setting it to jump.jumpHeldTime ends the
	/// held-jump boost, which releasing the button and hitting a ceiling both do.
	/// </summary>
	private float jumpHeldTimer;
	/// <summary>
	/// Cooldown after a jump. While positive, jumpCount is not reset, climbables are ignored and
	/// the character counts as airborne.
	/// </summary>
	private float jumpButtonTimer;
	/// <summary>
	/// Time spent ungrounded; reset to zero on ground contact.
	/// </summary>
	private float fallingTime;
	/// <summary>
	/// Ground drag for this frame. SetDrag can override it, and MoveInXDirection resets it to
	/// movement.drag at its end, so an override lasts one frame.
	/// </summary>
	private float currentDrag;
	private bool startedClimbing;
	/// <summary>
	/// While positive, the pass-through layer is left out of grounding and the downward sweep, so
	/// the character drops through those platforms.
	/// </summary>
	protected float fallThroughTimer;
	/// <summary>
	/// Start value of the fall-through countdown. MoveInYDirection compares it to the timer to tell
	/// when the drop has started and ends it early once the feet are clear of the platform.
	/// </summary>
	protected float m_FallThroughTime;

	// Ledge Hang.
	private bool isLedgeHanging;
	/// <summary>
	/// Last frame's hang flag; LateUpdate compares against it to send the ledge-hang skill event on
	/// each change.
	/// </summary>
	private bool m_PreviousLedgeHanging;
	private LedgeHangingState ledgeHangState;
	/// <summary>
	/// Direction of the ledge climb: true moves toward the top, false plays it back down to the
	/// hang after the climb test finds something blocking.
	/// </summary>
	private bool m_IsLedgeClimbingUp;
	/// <summary>
	/// Makes the blocked-climb test run only once per climb.
	/// </summary>
	private bool m_HasDoneClimbTest;
	/// <summary>
	/// Shared by the ledge-hang transition and climb and by the ladder-top steps. Each of them sets
	/// it to zero when it starts.
	/// </summary>
	private float ledgeHangTimer;
	private Vector3 ledgeHangOriginalPosition;
	private Vector3 ledgeHangGoalPosition;
	private RC_Direction ledgeHangDirection;

	/// <summary>
	/// Index 0 is the highest right-facing side ray and index 1 the highest left-facing one; ledge
	/// grabs and wall slides use only these two.
	/// </summary>
	private RaycastCollider[] highestSideColliders;
	/// <summary>
	/// Counts down after letting go of a ledge. While positive, crouching and the whole
	/// foot-collision pass are skipped, so the character falls clear of the ledge before landing
	/// checks resume.
	/// </summary>
	private float ledgeDropTimer;

	// Climb.
	private bool isLadderTopClimbing;
	private LadderTopState ladderTopClimbState;
	/// <summary>
	/// Control of the ladder just left. It keeps the rope auto-stick from grabbing the same ladder
	/// again right away, and is cleared by any foot hit or new climb.
	/// </summary>
	private LadderControl dismounting;
	/// <summary>
	/// A ±1 direction set when the character runs out of climbable colliders while on a ladder.
	/// Input toward it is blocked; input away from it resumes climbing.
	/// </summary>
	private int forbiddenDirectionOnLadder;
	/// <summary>
	/// Climbable hits from the last MoveInYDirection, used to detect the frame on which a ladder
	/// runs out beneath the character.
	/// </summary>
	private int previousNumberOfCollidersOnLadder;
	/// <summary>
	/// Set by pushing against the forbidden ladder direction. It allows a ladder jump even when the
	/// head ray is blocked, and every MoveInYDirection clears it.
	/// </summary>
	private bool jumpOnLadderEnabled;

	// Wall features.
	private RC_Direction wallJumpDirection;
	/// <summary>
	/// Window after a wall push-out in which the two-step wall jump is accepted.
	/// </summary>
	private float wallJumpTimer;
	private bool isWallHolding;
	private bool isWallSliding;
	private RC_Direction wallSlideDirection;
	/// <summary>
	/// While positive, MoveInXDirection replaces input with half strength away from the wall,
	/// keeping a wall or ledge jump from being steered back at once.
	/// </summary>
	private float oppositeDirectionTimer;
	/// <summary>
	/// Two-step wall jump: one flag records the jump press and the other the press away from the
	/// wall. Either order completes the jump while wallJumpTimer runs.
	/// </summary>
	private bool hasPressedDirectionForWallJump;
	private bool hasPressedJumpForWallJump;

	// Climb.
	private bool isClimbingUpOrDown;

	public bool IsClimbingUpOrDown { get { return isClimbingUpOrDown; } }

	public Vector2 Velocity { get { return velocity; } set { velocity = value; } }
	public Vector2 ActualVelocity { get { return m_ActualVelocity; } }

	public bool StartedClimbing { get { return startedClimbing; } }

	/// <summary>
	/// Called when leaving a ladder: clears the parent, stops climbing and keeps the ladder's
	/// control so it is not grabbed again right away.
	/// </summary>
	public void Dismount(Ladder ladder)
	{
		Unparent();
		dismounting = ladder.control;
		startedClimbing = false;
	}

	public Platform MyParent { get { return myParent; } }

	/// <summary>
	/// The setter also stores the start value, which MoveInYDirection needs to tell whether the
	/// countdown has begun.
	/// </summary>
	public float FallThroughTimer { get { return fallThroughTimer; } set { fallThroughTimer = value; m_FallThroughTime = value; } }

	/// <summary>
	/// Clears the parent only when the given platform is the current one, so a platform releasing
	/// the character cannot drop a newer parent. Returns whether it cleared.
	/// </summary>
	public bool Unparent(Platform platform)
	{
		if (myParent == platform)
		{
			myParent = null;
			return true;
		}
		return false;
	}

	// Stun
	protected float stunTimer;
	/// <summary>
	/// Resolved in priority order: a direction checker if there is one, then the ledge-hang
	/// direction, then the sign of input X, then the sign of velocity X. It returns 0 only when all
	/// of them are neutral.
	/// </summary>
	public int CurrentDirection
	{
		get
		{
			if (directionChecker != null)
				return directionChecker.CurrentDirection;
				
			else if (isLedgeHanging)
			{
				if (ledgeHangDirection == RC_Direction.RIGHT)
					return 1;

				else if (ledgeHangDirection == RC_Direction.LEFT)
					return -1;
			}
			if(characterInput)
			{
				if(characterInput.X > 0)
					return 1;

				if(characterInput.X < 0)
					return -1;
			}
			if(velocity.x > 0)
				return 1;

			if(velocity.x < 0)
				return -1;

			return 0;
		}
	}
	/// <summary>
	/// Upper bound on a frame step. Example: a 0.05 s hitch is stepped as 0.033 s, so one slow
	/// frame cannot carry the character through a collider.
	/// </summary>
	public static float maxFrameTime = 0.033f;
	
	public static float FrameTime {
		get {
			return Mathf.Min (Time.deltaTime, maxFrameTime);
		}
	}
	/// <summary>
	/// With m_IgnorePause, deltaTime is multiplied by the last nonzero TimeScale seen in Update, so
	/// this controller keeps moving while the static TimeScale is zero. The result is clamped the
	/// same way as FrameTime.
	/// </summary>
	public float RealFrameTime {
		get {
			if (m_IgnorePause)
				return Mathf.Min (Time.deltaTime * m_UnpausedTimeScale, maxFrameTime);

			else
				return FrameTime;
		}
	}

	// Crouch.
	private bool isCrouching;
	private bool isCrouchSliding;
	/// <summary>
	/// Drag used while crouch sliding; DoCrouch doubles it when input opposes the slide.
	/// </summary>
	private float crouchSlideDrag;
	private bool m_PreviousIsCrouching;
	/// <summary>
	/// Time after settling into a crouch before the character is allowed to stand.
	/// </summary>
	public float m_CrouchTime = 0.2f;
	[HideInInspector]
	public bool m_CanTurn = true;
	/// <summary>
	/// Time after entering a crouch slide before the character may reverse direction.
	/// </summary>
	public float m_TurnTime = 0.1f;

	public int GroundedFeetCount { get { return groundedFeet; } }

	/// <summary>
	/// Lasts one frame, because MoveInXDirection ends by resetting currentDrag to movement.drag.
	/// Callers must set it again each frame before LateUpdate.
	/// </summary>
	public void SetDrag(float drag)
	{
		currentDrag = drag;
	}

	/// <summary>
	/// Mirrors every ray across the character's vertical axis by negating the X offsets and
	/// swapping left and right side directions. The ledge-hang offset is mirrored too, so hang
	/// positions match the new facing.
	/// </summary>
	public void SwitchColliders()
	{
		foreach (RaycastCollider head in headColliders)
		{
			head.offset = new Vector3(head.offset.x * -1, head.offset.y, head.offset.z);
		}
		foreach (RaycastCollider foot in feetColliders)
		{
			foot.offset = new Vector3(foot.offset.x * -1, foot.offset.y, foot.offset.z);
		}
		foreach (RaycastCollider side in sides)
		{
			side.offset = new Vector3(side.offset.x * -1, side.offset.y, side.offset.z);

			if (side.direction == RC_Direction.LEFT)
				side.direction = RC_Direction.RIGHT;

			else if (side.direction == RC_Direction.RIGHT)
				side.direction = RC_Direction.LEFT;

			RaycastCollider temp = highestSideColliders[0];
			highestSideColliders[0] = highestSideColliders[1];
			highestSideColliders[1] = temp;
		}

		if (ledgeHanging.canLedgeHang)
		{
			ledgeHanging.hangOffset = new Vector3(ledgeHanging.hangOffset.x * -1, ledgeHanging.hangOffset.y, 0);
		}
	}

	/// <summary>
	/// Stuns away from the direction currently faced.
	/// </summary>
	public void Stun(float stunTime)
	{
		Stun(stunTime, CurrentDirection);
	}

	/// <summary>
	/// A live balloon is popped and its cooldown started, a ledge hang is released with its hit
	/// boxes restored, and the character is knocked back. Example: direction 1 and stun speed 10
	/// give velocity (-10, 10). Any dragged object is let go.
	/// </summary>
	public void Stun(float stunTime, float direction)
	{
		if (balloon != null && balloon.IsEnabled)
		{
			balloon.Explode(true);
			m_BalloonCooldownTimer = m_Balloon.m_BalloonCooldown;
			m_ResetBalloonCooldown = false;
			m_BalloonBeenPutAway = false;
			sendAnimationEventsEachFrame = false;
		}

		stunTimer = stunTime;
		// Forced, so no other request can override the stun this frame; LateUpdate forces it again
		// each frame until stunTimer runs out.
		ForceSetCharacterState(CharacterState.STUNNED);

		ResetBalloonLaunchTimer();

		m_Stunned = true;
		if (isLedgeHanging)
		{
			DisplaceCollidersFoLedgeHang(false);
		}
		isLedgeHanging = false;
		velocity.x = -direction * m_Stun.m_StunSpeed;
		velocity.y = m_Stun.m_StunSpeed;
		m_Stun.m_StunDirection = CurrentDirection;
		m_BlinkTimer = m_Stun.m_BlinkTime;
		ReleaseDraggableObject();

		PlayOneShotSound(m_Stun.m_StunSound);
	}

	public bool IsLedgeHanging { get { return isLedgeHanging; } }
	public RC_Direction LedgeHangDirection { get { return ledgeHangDirection; } }
	public RC_Direction WallSlideDirection { get { return wallSlideDirection; } }

	// Crouch
	private int groundedFeet;

	// Character State.
	private CharacterState state = CharacterState.NONE;
	/// <summary>
	/// The state requested so far this frame. UpdateAnimation commits it and resets it to NONE.
	/// </summary>
	private CharacterState potentialState;
	private CharacterState previousState;
	/// <summary>
	/// Set by ForceSetCharacterState and cleared at the start of UpdateAnimation. While set, the
	/// State setter ignores all requests.
	/// </summary>
	private bool characterStateForced;
	/// <summary>
	/// The setter keeps a request only if it ranks above the current one by enum value, so the
	/// highest-valued state asked for in a frame wins. Reordering CharacterState changes which
	/// behaviour has priority.
	/// </summary>
	public CharacterState State
	{
		get { return state; }
		private set
		{
			if (!characterStateForced && value > potentialState)
			{
				potentialState = value;
			}
		}
	}
	public CharacterState PreviousState { get { return previousState; } }
	/// <summary>
	/// Overwrites the request regardless of rank and locks out the ranked setter until
	/// UpdateAnimation. Of several forced calls in one frame, the last one wins.
	/// </summary>
	public void ForceSetCharacterState(CharacterState state)
	{
		potentialState = state;
		characterStateForced = true;
	}

	/// <summary>
	/// Pass-through platforms count only while not rising and not falling through, so a jump passes
	/// up through them and lands on them coming down. Climbables count only when requested.
	/// </summary>
	public bool IsGrounded(float offset, bool includeClimables)
	{
		int layerMask = BackgroundLayerMask 
			| ((velocity.y <= 0 && fallThroughTimer <= 0) ? (1 << passThroughLayer) : 0)
			| (includeClimables ? (1 << climableLayer) : 0);
		foreach (RaycastCollider foot in feetColliders)
		{
			if (foot.IsColliding(layerMask, offset, -m_PlatformTranslation))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsGrounded(float offset)
	{
		return IsGrounded(offset, true);
	}

	/// <summary>
	/// Settings for grabbing Draggable objects; push/pull is used only when m_PushPullEnabled is
	/// on.
	/// </summary>
	public PushPullDetails m_PushPull;
	private bool m_PushPullSetUp;
	private Draggable m_PushPullObject;
	/// <summary>
	/// Horizontal gap from the character to the dragged object's centre, updated each frame.
	/// </summary>
	private float m_PushPullObjectOffset;
	/// <summary>
	/// Target value for the object's X minus the character's X. The set-up lerp moves the character
	/// until the gap matches it within 0.01.
	/// </summary>
	private float m_PushPullTargetOffsetX;
	/// <summary>
	/// Side the dragged object is on. Pushing means input toward it, pulling means input away from
	/// it, and the side ray facing it is not treated as a wall.
	/// </summary>
	private RC_Direction m_PushPullDirection = RC_Direction.NONE;
	private enum DragSoundState
	{
		e_Idle = 0,
		e_Pushing,
		e_Pulling
	}
	private DragSoundState m_CurrentDragSoundState;
	public RC_Direction PushPullDirection { get { return m_PushPullDirection; } }

	/// <summary>
	/// A new balloon needs this much airtime first; the timer is reset while grounded and on every
	/// ground jump.
	/// </summary>
	public void ResetBalloonLaunchTimer()
	{
		m_BalloonLaunchTimer = m_Balloon.m_BalloonLaunchTime;
	}

	/// <summary>
	/// Runs before horizontal movement, so the crouch and slide states it requests shape this
	/// frame's drag and input.
	/// </summary>
	public void DoCrouch()
	{
		// During balloon flight only the down input is recorded, so releasing the balloon while
		// holding down is not read as a new crouch press.
		if(State == CharacterState.FLYING_BALLOON)
		{
			m_PreviousIsCrouching = characterInput.Y < 0;
			return;
		}

		m_HasHitHead = false;
		// Counts as airborne for crouch purposes; without crouch.canCrouchJump, an airborne
		// character cannot begin a crouch.
		var airborne = (jumpCount != 0 || State == CharacterState.FALLING || State == CharacterState.AIRBORNE || State == CharacterState.JUMPING || State == CharacterState.FLYING_BALLOON || m_PushPullObject != null);
		// While sliding, the shortened head rays test for a low ceiling. A hit keeps the crouch
		// held, because StopCrouch is skipped while m_HasHitHead is set.
		if (isCrouchSliding)
		{
			foreach (RaycastCollider head in headColliders)
			{
				float headDetectionDistance = 0;
				if (crouch.useHeightReduction)
				{
					headDetectionDistance = crouch.heightReductionFactor * head.distance;
				}
				else
				{
					headDetectionDistance = crouch.headDetectionDistance;
				}
				RaycastHit hit = head.GetCollision(BackgroundLayerMask, headDetectionDistance);
				if (hit.collider != null)
				{
					m_HasHitHead = true;
					ObjectHitWithHead = hit.collider.gameObject;
					break;
				}
			}
		}

		float input = characterInput != null ? characterInput.Y : 0;
		// A squash in progress holds the crouch regardless of input.
		if (isCrouchDying)
		{
			input = -1;
		}
		
		if (!isCrouching)
		{
			if (input < 0)
			{
				if (crouch.canCrouchJump || !airborne)
				{
					StartCrouch();
				}
			}
		}
		else if (input >= 0 && !m_HasHitHead)
		{
			StopCrouch();
		}

		// An air crouch keeps the crouch flag on until landing changes the state. With no foot on
		// the ground, it counts as airborne.
		if (State == CharacterState.AIRBORNE_CROUCH)
		{
			isCrouching = true;
			if (GroundedFeetCount == 0)
			{
				airborne = true;
			}
		}
		if (State == CharacterState.SLOPE_SLIDING && GroundedFeetCount == 0)
		{
			airborne = true;
		}

		if (isCrouching)
		{
			// A running slide continues while speed stays above minVelocityForStopSlide, but a new
			// slide needs minVelocityForSlide. Example: with thresholds 4 and 1, a crouch at speed
			// 3 does not start a slide but keeps one already going.
			if (crouch.canCrouchSlide && (isCrouchSliding && Mathf.Abs(velocity.x) > crouch.minVelocityForStopSlide || Mathf.Abs(velocity.x) > crouch.minVelocityForSlide))
			{
				isCrouchSliding = true;
				if (m_HasHitHead)
				{
					crouchSlideDrag = crouch.slideDrag;
				}
				else
				{
					crouchSlideDrag = crouch.slideDrag;
				}
				if (State != CharacterState.CROUCH_SLIDING)
				{
					// The slide skill event is sent only on entry, not on each frame of sliding.
					m_SkillEvent.m_Type = GameEventType.e_PlayerSlide;
					m_SkillEventData.m_IsSkillActivated = true;
					SendSkillEvent();
				}
				State = CharacterState.CROUCH_SLIDING;

				// Input against the slide doubles its drag, so the slide brakes faster.
				if (Mathf.Sign(characterInput.X) != Mathf.Sign(velocity.x))
				{
					crouchSlideDrag = 2 * crouch.slideDrag;
				}
			}
			else if (!airborne)
			{
				// On the ground, a slope flagged by MoveInYDirection turns the crouch into a slope
				// slide; the start and loop sounds play only on entry.
				if (m_CanSlopeSlide)
				{
					if (State != CharacterState.SLOPE_SLIDING)
					{
						m_SkillEvent.m_Type = GameEventType.e_PlayerSlopeSlide;
						m_SkillEventData.m_IsSkillActivated = true;
						SendSkillEvent();

						PlaySound(m_ParticlesSounds.m_SlopeSlideSound, false);
						PlaySound(m_ParticlesSounds.m_SlopeSlideLoopSound, true);
					}
					State = CharacterState.SLOPE_SLIDING;

					if (smokeBig)
					{
						Vector3 localPosition = smokeBig.transform.localPosition;
						// Puts the big smoke emitter on the side behind the character's facing.
						if (CurrentDirection > 0)
						{
							localPosition.x = -Mathf.Abs(smokeBig.transform.localPosition.x);
						}
						else
						{
							localPosition.x = Mathf.Abs(smokeBig.transform.localPosition.x);
						}
						smokeBig.transform.localPosition = localPosition;
						smokeBig.emit = true;
					}
				}
				else
				{
					State = CharacterState.CROUCHING;
					// Freshly crouched, standing is locked until MoveInXDirection's crouch timer
					// runs out.
					m_CanGetUp = false;
				}
			}
			else if ((State != CharacterState.AIRBORNE_CROUCH && !m_PreviousIsCrouching) || State == CharacterState.AIRBORNE_CROUCH )
			{
				if (State != CharacterState.AIRBORNE_CROUCH)
				{
					PlayOneShotSound(m_ParticlesSounds.m_HeadButtBeginningSound);
					if (m_ParticlesSounds.m_HeadButtStateParticles != null)
					{
						m_ParticlesSounds.m_HeadButtStateParticles.emit = true;
					}
				}
				State = CharacterState.AIRBORNE_CROUCH;
			}
		}
		// Stored so next frame can tell a new crouch press from a held one.
		m_PreviousIsCrouching = isCrouching;
	}

	/// <summary>
	/// Shortens the head rays while crouched. Example: distance 1 and factor 2 give distance 0.5,
	/// with the offset lowered by 0.25; StopCrouch adds 0.25 back and then restores distance 1. The
	/// isCrouching guard keeps the two steps paired.
	/// </summary>
	private void StartCrouch()
	{
		if (!isCrouching && crouch.useHeightReduction)
		{
			foreach (RaycastCollider head in headColliders)
			{
				head.distance = head.distance / crouch.heightReductionFactor;
				head.offset.y -= head.distance * 0.5f;
			}
		}
		isCrouching = true;
	}

	/// <summary>
	/// Standing is refused during an air crouch, and in a crouch or crouch slide until m_CanGetUp
	/// is set. A refused call leaves the head rays shortened.
	/// </summary>
	private void StopCrouch()
	{
		if (State == CharacterState.AIRBORNE_CROUCH)
		{
			return;
		}

		if (State == CharacterState.CROUCH_SLIDING || State == CharacterState.CROUCHING)
		{
			if (!m_CanGetUp)
			{
				return;
			}
		}

		if (State == CharacterState.CROUCH_SLIDING)
		{
			// A short lock after leaving a slide; while it runs, MoveInXDirection ignores input
			// against the slide's momentum.
			m_GettingUpFromCrouchSlideTimer = m_GettingUpFromCrouchSlideTime;

			m_SkillEvent.m_Type = GameEventType.e_PlayerSlide;
			m_SkillEventData.m_IsSkillActivated = false;
			SendSkillEvent();
		}

		if (State == CharacterState.SLOPE_SLIDING)
		{
			m_SkillEvent.m_Type = GameEventType.e_PlayerSlopeSlide;
			m_SkillEventData.m_IsSkillActivated = false;
			SendSkillEvent();
		}

		// Undoes StartCrouch in reverse order, offset first and then distance, so the offset is
		// restored with the shortened distance it was lowered by.
		if (isCrouching && crouch.useHeightReduction)
		{
			foreach (RaycastCollider head in headColliders)
			{
				head.offset.y += head.distance * 0.5f;
				head.distance = head.distance * crouch.heightReductionFactor;
			}
		}

		isCrouching = false;
		isCrouchSliding = false;
	}

	[HideInInspector]
	public bool m_CanGetUp;
	private bool m_PreviousHasHitFeet;

	/// <summary>
	/// Counts down the settle time of a plain crouch.
	/// </summary>
	private float m_CrouchTimer;
	/// <summary>
	/// Counts down the lock on turning during a crouch slide.
	/// </summary>
	private float m_TurnTimer;
	/// <summary>
	/// Lets the character attach to a ladder once, after backing away from the forbidden direction,
	/// even without autoStickLadder.
	/// </summary>
	private bool m_AutoStickLadderTemporary;
	[HideInInspector]
	public float m_GettingUpFromCrouchSlideTimer;
	public float m_GettingUpFromCrouchSlideTime = 0.2f;

	/// <summary>
	/// While positive, the character is forced into DANCING and movement input is zeroed; at zero
	/// the state returns to IDLE.
	/// </summary>
	public float m_DanceTimer;
	public float m_DanceTime = 2;

	/// <summary>
	/// Remaining length of the last landing sound; no new landing sound starts until it reaches
	/// zero.
	/// </summary>
	private float m_LandingSoundDuration;
	/// <summary>
	/// Cooldown after head-butt particles spawn, so a long ground contact spawns them at most twice
	/// a second.
	/// </summary>
	private float m_HeadButtParticlesTimer;

	public RaycastCharacterController.StunDetails m_Stun;
	/// <summary>
	/// True from Stun until stunTimer runs out. It blocks jumping, balloons, grabbing objects and
	/// enemy probes.
	/// </summary>
	private bool m_Stunned;
	/// <summary>
	/// Countdown to the next colour flip while blinking; shared by the damage blink and the
	/// invincible blink.
	/// </summary>
	private float m_BlinkTimer;

	/// <summary>
	/// When set, input toward a ledge edge is ignored while standing at the edge.
	/// </summary>
	public bool m_EdgeBlocksMovement;
	public float m_EdgeDetectionDistance = 0.5f;

	public BalloonDetails m_Balloon;
	// The balloon blown up last, so a change of invincibility mid-flight keeps the balloon in use.
	private Balloon m_ActiveBalloon;
	/// <summary>
	/// The balloon last blown up takes precedence; otherwise the one for the current invincibility
	/// is returned.
	/// </summary>
	public Balloon balloon { get { return m_ActiveBalloon != null ? m_ActiveBalloon : (m_Invincible ? m_Balloon.m_InvincibleBalloon : m_Balloon.m_Balloon); } }
	/// <summary>
	/// Airtime still needed before a balloon can be opened; it counts down only while not grounded.
	/// </summary>
	private float m_BalloonLaunchTimer;
	/// <summary>
	/// Allows one balloon per airtime; reset on landing.
	/// </summary>
	private bool m_AlreadyUsedBalloon;

	public SimpleHealth Health { get { return m_Health; } }
	private SimpleHealth m_Health;

    public SlopeMovementDetails m_SlopeMovement;
	[HideInInspector]
	public float m_SlopeBeforeJump;
	/// <summary>
	/// Set by jumping from a tilted transform. Horizontal speed is then capped at the slope-slide
	/// maximum until landing.
	/// </summary>
	private bool m_JumpingOffSlope;
	/// <summary>
	/// Tilt in degrees below which the transform counts as flat for slope jumps and for recording
	/// m_SlopeBeforeJump.
	/// </summary>
	private const float m_SlopeBias = 5.0f;

    protected CustomAudioSource m_AudioSource;

    public CustomAudioSource CustomAudioSource { get { return m_AudioSource; } }

	public InvincibilityDetails m_Invincibility;
	[HideInInspector]
	public bool m_Invincible;
	/// <summary>
	/// Coin batches already spent on invincibility. The next turn needs collected coins minus count
	/// × batch size to reach another full batch.
	/// </summary>
	private int m_InvincibleCount;
	/// <summary>
	/// Remaining invincible time; when it runs out with another full batch collected, it restarts
	/// instead of ending.
	/// </summary>
	private float m_InvincibleTimer;
	private List<SkinnedMeshRenderer> m_SkinnedMeshRenderers = new List<SkinnedMeshRenderer>(20);
	/// <summary>
	/// Original colour of each skinned renderer, used to end a blink on the right colour.
	/// </summary>
	private Dictionary<SkinnedMeshRenderer, Color> m_NormalColors = new Dictionary<SkinnedMeshRenderer, Color>();
	/// <summary>
	/// True until the first LateUpdate, which calls SwitchInvincible(false) once to set up the
	/// animators. While true, the return-to-normal sound and particles are skipped.
	/// </summary>
	private bool m_ResetInvincibleObject = true;

	private HeroAnimator m_NormalAnimator;
	private HeroAnimator m_InvincibleAnimator;

	private InteractiveCloth m_Cape;
	private ClothRenderer m_CapeRenderer;
	private Vector3[] m_InitialCapeMeshVertices;
	private Vector3 m_InitialCapeLocalPosition;
	private Quaternion m_InitialCapeLocalRotation;
	private Vector3 m_InitialCapeLocalScale;

	private Color m_InvincibleNormalColor;
	/// <summary>
	/// Time until the switch particles are turned off after an invincibility change.
	/// </summary>
	private float m_SwitchTimer;

	private bool m_JumpingOffSlidingPlatform;
	/// <summary>
	/// Set when leaving the ground during a slope slide. Slope-jump drag then applies and
	/// slope-slide eligibility is off until landing.
	/// </summary>
	private bool m_IsJumpingFromSlopeSliding;
	[HideInInspector]
	public bool m_OnSlidingPlatform;
	[HideInInspector]
	public float m_SpeedOnSlidingPlatform;

	[HideInInspector]
	public float m_ActualWalkSpeed;
	[HideInInspector]
	public float m_ActualRunSpeed;

	/// <summary>
	/// How far the space between head and feet may shrink before counting as a squash.
	/// </summary>
	public float m_SquashDeathThreshold = 0.3f;
	private string m_Tag;
	/// <summary>
	/// Side ray direction of the first wall hit this frame in the facing direction, or NONE.
	/// </summary>
	private RC_Direction m_SideColliderHitDirection = RC_Direction.NONE;
	private Collider m_SideCollider;
	public Collider SideCollider { get { return m_SideCollider; } }
	public RC_Direction SideColliderHitDirection { get { return m_SideColliderHitDirection; } }
	/// <summary>
	/// Set when a walk or run has stopped against a wall not tagged NoWallCollision or Enemy.
	/// </summary>
	public bool WallCollision { get; protected set; }
	public bool HasHitSides { get { return m_HasHitSides; } }
	public bool HasHitFeet { get { return m_HasHitFeet; } }
	public bool HasHitHead { get { return m_HasHitHead; } }
	/// <summary>
	/// Cleared by a ceiling hit and set again once moving down or pressing down, so one ceiling hit
	/// causes only one snap.
	/// </summary>
	public bool CanClimbUp { get; protected set; }
	public GameObject ObjectStoodOn { get { return m_CurrentObjectStoodOn; } }
	public GameObject ObjectHitWithHead { get; protected set; }
	public float SlopeDirection { get { return m_SlopeDirection; } }

	private InteractiveObject m_InteractiveObject;
	public InteractiveObject InteractiveObject
	{
		set
		{
			m_InteractiveObject = value;
		}
	}

	public bool AllowedToSleep { get; set; }

	public bool m_IgnorePause;
	/// <summary>
	/// Last nonzero TimeScale, for RealFrameTime when ignoring pause.
	/// </summary>
	private float m_UnpausedTimeScale;

	private LevelProgressionManager m_LevelProgressionManager;
	protected EventManager m_EventManager;
	protected ColliderObjectsManager m_CollidersObjectsManager;
	private PlayerPlatformingEventData m_PlatformingEventData;
	private PlayerStateEventData m_StateEventData;
	private PlayerSkillEventData m_SkillEventData;
	private GameEvent m_SkillEvent;
	/// <summary>
	/// Built once in Start and reused for every squash death.
	/// </summary>
	private GameEvent m_SquashedDeathEvent;

	/// <summary>
	/// Set when horizontal balloon motion starts or reverses. Nothing shown clears it, so the
	/// animation side is expected to reset it.
	/// </summary>
	[HideInInspector]
	public bool m_BalloonTransitionX;
	[HideInInspector]
	public bool m_BalloonTransitionY;

	// Dynamic objets
	[HideInInspector]
	public FlyingBalloonState m_BalloonState;
	/// <summary>
	/// Counts down on every active frame, including negative values; a balloon can open once it is
	/// zero or below.
	/// </summary>
	private float m_BalloonCooldownTimer;
	/// <summary>
	/// Set when a balloon put away voluntarily should still start the cooldown once it is gone.
	/// </summary>
	private bool m_ResetBalloonCooldown;
	/// <summary>
	/// Marks the balloon as put away on purpose, so without m_ResetBalloonCooldown its end does not
	/// start the cooldown.
	/// </summary>
	private bool m_BalloonBeenPutAway;

	/// <summary>
	/// Horizontal offset of the two extra downward enemy probes used when no foot ray hits.
	/// </summary>
	public float m_EnemyCheckDistance = 0.5f;
	/// <summary>
	/// Direction of the current slope slide: -1 or 1, or 0 when not on a steep enough slope.
	/// </summary>
	private float m_SlopeDirection;
	private bool m_HasHitSides;
	private bool m_HasHitFeet;
	private bool m_HasHitHead;

	private List<Collider> m_HitBoxColliders;

	private bool m_MustDance;
	/// <summary>
	/// Set by MoveInYDirection's slope test; DoCrouch reads it next frame to turn a crouch into a
	/// slope slide.
	/// </summary>
	private bool m_CanSlopeSlide;

	/// <summary>
	/// Only player-tagged objects get the level manager, unlocked abilities, blink renderers and
	/// cape snapshot. The rest of the setup runs for any tag.
	/// </summary>
	private void Awake()
	{
		m_PreviousPosition = transform.position;
		if (CompareTag("Player"))
		{
			m_LevelProgressionManager = FindObjectOfType<LevelProgressionManager>();
			GameData.Instance.ResetCharacter(this);
			GameData.Instance.UnlockAbility(GameData.Ability.e_Balloon, this);
			GameData.Instance.UnlockAbility(GameData.Ability.e_Climb, this);
			GameData.Instance.UnlockAbility(GameData.Ability.e_Crouch, this);
			GameData.Instance.UnlockAbility(GameData.Ability.e_Jump, this);
			GameData.Instance.UnlockAbility(GameData.Ability.e_JumpOffEnemy, this);
			GameData.Instance.UnlockAbility(GameData.Ability.e_LedgeHang, this);
			GameData.Instance.UnlockAbility(GameData.Ability.e_PushPull, this);
			GameData.Instance.UnlockAbility(GameData.Ability.e_Run, this);
			GameData.Instance.UnlockAbility(GameData.Ability.e_SlopeSlide, this);

			// Only renderers active at start are collected, each with its starting colour so a
			// blink can end on it.
			foreach (SkinnedMeshRenderer skinnedMeshRenderer in GetComponentsInChildren<SkinnedMeshRenderer>())
			{
				if (skinnedMeshRenderer.gameObject.activeSelf)
				{
					m_SkinnedMeshRenderers.Add(skinnedMeshRenderer);
					m_NormalColors.Add(skinnedMeshRenderer, skinnedMeshRenderer.material.color);
				}
			}
			AllowedToSleep = true;

			// Saves the cape's mesh and local transform when there is a cape.
			m_Cape = GetComponentInChildren<InteractiveCloth>();
			if (m_Cape != null)
			{
				m_CapeRenderer = m_Cape.GetComponent<ClothRenderer>();
				m_InitialCapeMeshVertices = m_Cape.mesh.vertices;
				m_InitialCapeLocalPosition = m_Cape.transform.localPosition;
				m_InitialCapeLocalRotation = m_Cape.transform.localRotation;
				m_InitialCapeLocalScale = m_Cape.transform.localScale;
			}
		}

		m_Tag = tag;
		myTransform = transform;
		velocity = Vector3.zero;
		currentDrag = m_Movement.drag;
		m_InitialRotation = myTransform.localRotation;

		// Rays with no transform default to this object's, so their offsets are local to the
		// character.
		if (feetColliders != null)
		{
			foreach (RaycastCollider foot in feetColliders)
			{
				if (foot.transform == null)
					foot.transform = transform;
			}
		}
		if (headColliders != null)
		{
			foreach (RaycastCollider head in headColliders)
			{
				if (head.transform == null)
					head.transform = transform;
			}
		}
		// Keeps the highest side ray per direction, with -9999 as the starting bar. Example: right
		// rays at y 0.2 and 0.8 leave the 0.8 one in entry 0. A direction with no ray leaves its
		// entry null.
		if (sides != null)
		{
			float[] highestOffsets = new float[] { -9999.0f, -9999.0f };
			highestSideColliders = new RaycastCollider[2];
			foreach (RaycastCollider side in sides)
			{
				if (side.transform == null)
					side.transform = transform;

				if (side.direction == RC_Direction.RIGHT && side.offset.y > highestOffsets[0])
				{
					highestSideColliders[0] = side;
					highestOffsets[0] = side.offset.y;
				}
				else if (side.direction == RC_Direction.LEFT && side.offset.y > highestOffsets[1])
				{
					highestSideColliders[1] = side;
					highestOffsets[1] = side.offset.y;
				}
			}
		}

		// Saves the configured double-jump ability so landings can restore it.
		canDoubleJumpBuffer = m_Jump.canDoubleJump;
		m_Health = GetComponent<SimpleHealth>();
		if (m_Invincibility.m_InvincibleMeshRenderer != null)
		{
			m_InvincibleNormalColor = m_Invincibility.m_InvincibleMeshRenderer.material.color;
		}

		// Collects the hit-box colliders. If there is no HitBox child, every child collider is
		// used instead, so ledge-hang displacement and enabling still have something to act on.
		m_HitBox = GetComponentInChildren<HitBox>();
		m_HitBoxColliders = new List<Collider>();
		foreach (HitBox hitBox in GetComponentsInChildren<HitBox>())
		{
			m_HitBoxColliders.Add(hitBox.GetComponent<Collider>());
		}
		if (m_HitBoxColliders.Count == 0)
		{
			foreach (Collider childCollider in GetComponentsInChildren<Collider>())
			{
				m_HitBoxColliders.Add(childCollider);
			}
		}

		// Adds an audio source when none is present, because every sound method uses m_AudioSource
		// without a null check.
		m_AudioSource = GetComponent<CustomAudioSource>();
		if (m_AudioSource == null)
		{
			m_AudioSource = gameObject.AddComponent<CustomAudioSource>();
		}

		if (m_Invincibility.m_NormalGameObject)
		{
			m_NormalAnimator = m_Invincibility.m_NormalGameObject.GetComponent<HeroAnimator>();
		}
		if (m_Invincibility.m_InvincibleGameObject)
		{
			m_InvincibleAnimator = m_Invincibility.m_InvincibleGameObject.GetComponent<HeroAnimator>();
		}

		// Both depths start equal, meaning no depth correction is running.
		m_InitialZ = myTransform.position.z;
		m_ZBeforeReset = m_InitialZ;
		BackgroundLayerMask = 1 << backgroundLayer | 1 << LayerMask.NameToLayer("Enemy");
	}

	/// <summary>
	/// Registers pooled prefabs so later Instantiate calls reuse instances, and builds event
	/// objects once so they are reused each frame.
	/// </summary>
	protected virtual void Start()
	{
		if (ObjectPool.Instance != null)
		{
			ObjectPool.Instance.RegisterPrefab(m_Invincibility.m_InvincibleParticlesPrefab, 1);
			ObjectPool.Instance.RegisterPrefab(m_Invincibility.m_NormalParticlesPrefab, 1);
			ObjectPool.Instance.RegisterPrefab(m_ParticlesSounds.m_SlopeSlideHitParticlesPrefab, 3);
			ObjectPool.Instance.RegisterPrefab(m_ParticlesSounds.m_HeadButtParticlesPrefab, 3);
			ObjectPool.Instance.RegisterPrefab(m_ParticlesSounds.landingParticles, 3);
			ObjectPool.Instance.RegisterPrefab(m_ParticlesSounds.popParticles, 3);
			ObjectPool.Instance.RegisterPrefab(m_Smoke.smallSmoke, 2);
			ObjectPool.Instance.RegisterPrefab(m_Smoke.m_JumpSmoke, 2);
		}

		m_EventManager = EventManager.Instance;

		m_PlatformingEventData = new PlayerPlatformingEventData();
		m_PlatformingEventData.m_Player = this;
		m_StateEventData = new PlayerStateEventData();
		m_StateEventData.m_Player = this;
		m_SkillEventData = new PlayerSkillEventData();
		m_SkillEventData.m_Player = this;

		m_SkillEvent = new GameEvent();
		m_SkillEvent.m_Data = m_SkillEventData;

		m_SquashedDeathEvent = new GameEvent();
		m_SquashedDeathEvent.m_Type = GameEventType.e_PlayerSquashedDeath;
		PlayerEventData squashedDeathData = new PlayerEventData();
		squashedDeathData.m_Player = this;
		m_SquashedDeathEvent.m_Data = squashedDeathData;

		m_CollidersObjectsManager = ColliderObjectsManager.Instance;
	}

	/// <summary>
	/// Runs before every LateUpdate; records the last nonzero TimeScale and gives iTween the same
	/// clamped frame time.
	/// </summary>
	private void Update()
	{
		if (m_TimeScale != 0)
		{
			m_UnpausedTimeScale = m_TimeScale;
		}
		iTween.FrameTime = FrameTime;
	}

	/// <summary>The Contoller's state might be changed by some objects when updating their own state in the Update function.
	/// It would be better if everything happened in the same order each time.
	/// Doing it before the Update would only be forther in the same order because of the order of the objects' update functions being unknown.
	/// Doing it after seemed like the best solution as it allows us to update the animation that same frame.
	/// In the case of the ledge hang, this is taken care of in the UpdateAnimation function.</summary>
	protected virtual void LateUpdate()
	{
		// Sound and particle cooldowns tick even while the controller is inactive.
		if (m_LandingSoundDuration > 0)
		{
			m_LandingSoundDuration -= RealFrameTime;
		}
		if (m_HeadButtParticlesTimer > 0)
		{
			m_HeadButtParticlesTimer -= RealFrameTime;
		}

		// Done once on the first frame, after all Awake and Start calls, so both animators and the
		// rotations start in the normal form.
		if (m_ResetInvincibleObject)
		{
			SwitchInvincible(false);
			m_ResetInvincibleObject = false;
		}

		// Fixed once here, so every movement step this frame uses the same time step.
		frameTime = RealFrameTime;

        if (controllerActive)
        {
            // Read before any ray so all foot probes this frame correct for the same platform
            // motion.
            m_PlatformTranslation = m_InteractedPlatform != null ? m_InteractedPlatform.TranslationSinceFixedUpdate : Vector3.zero;

            // Hit boxes are re-enabled every frame in case something turned them off.
            EnableColliders(true);

            // Runs before this frame's foot pass, so it uses last frame's m_HasHitFeet and
            // ObjectStoodOn.
            SquashedDeath();

            if (instantiatedSmoke && State != CharacterState.WALKING)
            {
                instantiatedSmoke.gameObject.SetActive(false);
            }

            if (State != CharacterState.SLOPE_SLIDING)
            {
                StopSound(m_ParticlesSounds.m_SlopeSlideSound);
                StopSound(m_ParticlesSounds.m_SlopeSlideLoopSound);
            }

            if (State != CharacterState.IDLE && State != CharacterState.DANCING)
            {
                StopSound(m_ParticlesSounds.m_ButtShakeSound);
            }

            // Grounding before movement. MoveInYDirection repeats the test after moving, and
            // LateUpdate's later checks read that result.
            m_IsGrounded = IsGrounded(groundedLookAhead);
            m_IsGroundedExcludeClimbables = IsGrounded(groundedLookAhead, false);

            // Winning takes effect only on solid ground, not on a ladder.
            if (hasWon && m_IsGroundedExcludeClimbables)
            {
                ForceSetCharacterState(CharacterState.WON);
                startWinAnim = true;
            }

            if (m_IsGrounded)
            {
                fallingTime = 0;
                ResetBalloonLaunchTimer();
            }
            else
            {
                fallingTime += frameTime;
            }

            if (ledgeDropTimer > 0)
            {
                ledgeDropTimer -= frameTime;
            }

            // The ledge-hang skill event is sent only on the frames hanging starts or stops.
            if (CompareTag("Player"))
            {
                if (!m_PreviousLedgeHanging && isLedgeHanging)
                {
                    m_SkillEvent.m_Type = GameEventType.e_PlayerLedgeHang;
                    m_SkillEventData.m_IsSkillActivated = true;
                    SendSkillEvent();
                }
                else if (m_PreviousLedgeHanging && !isLedgeHanging)
                {
                    m_SkillEvent.m_Type = GameEventType.e_PlayerLedgeHang;
                    m_SkillEventData.m_IsSkillActivated = false;
                    SendSkillEvent();
                }
            }
            m_PreviousLedgeHanging = isLedgeHanging;

            // Ledge hanging and ladder-top climbing take over the whole frame; no crouch,
            // horizontal or vertical movement runs.
            if (ledgeHanging.canLedgeHang && isLedgeHanging)
            {
                DoLedgeHang();
            }
            else if (climbing.allowClimbing && isLadderTopClimbing)
            {
                DoLadderTop();
            }
            else
            {
                // No crouch changes while stunned or dropping from a ledge.
                if (crouch.canCrouch && stunTimer <= 0 && ledgeDropTimer <= 0)
                {
                    DoCrouch();
                }

                // In x direction.
				if (State != CharacterState.WON)
				{
					// Horizontal movement is skipped while stunned unless the stun type keeps X
					// moving.
					if (stunTimer <= 0 || stun == StunType.NONE || stun == StunType.STOP_INPUT_AND_Y_MOVEMENT)
					{
						MoveInXDirection(m_IsGrounded);
					}
				}

                // In y direction.
                if (!isLedgeHanging && State != CharacterState.WON)
                {
                    // Vertical movement is skipped while hanging, on a win, or while stunned
                    // unless the stun type keeps Y moving.
                    if (stunTimer <= 0 || stun == StunType.NONE || stun == StunType.STOP_INPUT_AND_X_MOVEMENT)
                    {
                        MoveInYDirection(m_IsGrounded);
                    }
                }

				// Enemies are pinned to their starting depth after each move.
				if (CompareTag("Enemy"))
				{
					Vector3 readjustPosition = myTransform.position;
					readjustPosition.z = m_InitialZ;
					myTransform.position = readjustPosition;
				}

                if (!isLedgeHanging)
                {
                    m_PlatformLedgeHangingOn = null;
                }

                if (directionChecker != null)
                {
                    directionChecker.UpdateDirection(this);
                }

                // Platforms.
                if (myParent != null && myParent is Rope)
                {
                    // On a rope with no jump in progress, climbing is kept on and the rope acts on
                    // the character; once a jump has started, the rope is let go.
                    if (jumpCount == 0)
                    {
                        startedClimbing = true;
                        myParent.DoAction(null, this);
                    }
                    else
                    {
                        Unparent();
                    }
                }
                // Stuck at a ladder's end, the character is held in place unless still climbing.
                if (forbiddenDirectionOnLadder != 0 && state != CharacterState.NONE)
                {
                    if (!IsClimbingUpOrDown)
                    {
                        velocity.y = 0;
                        ForceSetCharacterState(CharacterState.HOLDING);
                    }
                    else
                    {
                        ForceSetCharacterState(CharacterState.CLIMBING);
                    }
                }

                // On sliding or slippery platforms, idle is forced when there is no clear input,
                // because drift alone should not play a walk.
                if (m_OnSlidingPlatform || onSlipperyPlatform)
                {
                    if (Mathf.Abs(characterInput.X) <= 0.2f && characterInput.Y >= 0)
                    {
                        ForceSetCharacterState(CharacterState.IDLE);
                    }
                }
                if (onSlipperyPlatform && Mathf.Abs(characterInput.X) > 0.2f)
                {
                    ForceSetCharacterState(CharacterState.WALKING);
                }

                // Leaving the ground while slope sliding marks the airtime as a slope jump.
                if (!m_IsGrounded && State == CharacterState.SLOPE_SLIDING)
                {
                    m_IsJumpingFromSlopeSliding = true;
                }

                // Balloon.
                if (!IsPushed && !isLedgeHanging && m_PushPullObject == null && !m_Stunned && balloon != null)
                {
                    // Set whenever the balloon opens or closes, so the skill event is sent once at
                    // the end.
                    bool changed = false;
                    if (characterInput is SimpleCharacterInput && ((SimpleCharacterInput)characterInput).m_BalloonHeld)
                    {
                        // A balloon opens only in the air, once per airtime, after the launch
                        // delay and the cooldown, and not while wall sliding or air crouching.
                        if (!m_AlreadyUsedBalloon && !isWallSliding && State != CharacterState.FLYING_BALLOON && State != CharacterState.AIRBORNE_CROUCH
                            && m_BalloonCooldownTimer <= 0 && !m_IsGrounded && m_BalloonLaunchTimer <= 0)
                        {
                            m_AlreadyUsedBalloon = true;
                            ForceSetCharacterState(CharacterState.FLYING_BALLOON);
                            m_BalloonState = FlyingBalloonState.e_Activating;

                            // The balloon object is fixed now, so an invincibility change
                            // mid-flight keeps using it.
                            m_ActiveBalloon = m_Invincible ? m_Balloon.m_InvincibleBalloon : m_Balloon.m_Balloon;
                            balloon.BlowUp();

                            // Leaving any gravity field puts velocity back in world space before
                            // flight.
                            ExitGravityField();

                            m_IsJumpingFromSlopeSliding = false;

                            m_SkillEventData.m_IsSkillActivated = true;

                            changed = true;
                            sendAnimationEventsEachFrame = true;
                            // Momentum is scaled and then clamped. Example: flying speed 5,
                            // momentum factors 0.5, velocity (8, -12) becomes (4, -6) and then (4,
                            // -5).
                            velocity.x *= balloon.m_MomentumInX;
                            velocity.y *= balloon.m_MomentumInY;

                            velocity.x = Mathf.Clamp(velocity.x, -movement.m_FlyingSpeed, movement.m_FlyingSpeed);
                            velocity.y = Mathf.Clamp(velocity.y, -movement.m_FlyingSpeed, movement.m_FlyingSpeed);

                            // Flight cancels ladder holds, sliding and slippery surfaces, and any
                            // parent.
                            forbiddenDirectionOnLadder = 0;
                            m_OnSlidingPlatform = false;
                            onSlipperyPlatform = false;
                            if (myParent != null && myParent is Ladder)
                            {
                                Dismount((Ladder)myParent);
                            }
                            Unparent();
                        }
                    }
                    else if (characterInput is SimpleCharacterInput &&
                        ((SimpleCharacterInput)characterInput).m_BalloonEnd && State == CharacterState.FLYING_BALLOON &&
                        m_Balloon.m_BalloonPutAwayEnabled)
                    {
                        // Putting the balloon away on request starts the cooldown only with
                        // m_CooldownOnBalloonPutAway.
                        balloon.PutAway();
                        m_SkillEventData.m_IsSkillActivated = false;
                        changed = true;

                        m_BalloonBeenPutAway = true;
                        if (m_Balloon.m_CooldownOnBalloonPutAway)
                        {
                            m_ResetBalloonCooldown = true;
                        }
                    }

                    // Once the balloon has gone, flight ends in FALLING. The cooldown starts if
                    // the balloon was not put away on purpose, or if the put-away asked for it.
                    if (State == CharacterState.FLYING_BALLOON && !balloon.IsEnabled)
                    {
                        ForceSetCharacterState(CharacterState.FALLING);
                        if (!m_BalloonBeenPutAway || m_ResetBalloonCooldown)
                        {
                            m_BalloonCooldownTimer = m_Balloon.m_BalloonCooldown;
                        }
                        m_SkillEventData.m_IsSkillActivated = false;
                        changed = true;

                        m_ResetBalloonCooldown = false;
                        m_BalloonBeenPutAway = false;
                        sendAnimationEventsEachFrame = false;
                    }
                    else if (State != CharacterState.FLYING_BALLOON && balloon.IsEnabled && m_BalloonState != FlyingBalloonState.e_Activating)
                    {
                        // A balloon still out in any other state is put away.
                        balloon.PutAway();
                        m_SkillEventData.m_IsSkillActivated = false;
                        changed = true;

                        m_BalloonBeenPutAway = true;
                        if (m_Balloon.m_CooldownOnBalloonPutAway)
                        {
                            m_ResetBalloonCooldown = true;
                        }
                    }

                    if (changed)
                    {
                        m_SkillEvent.m_Type = GameEventType.e_PlayerOpenedBalloon;
                        SendSkillEvent();
                    }
                    // Updated only on this path, so frames without a balloon leave the previous
                    // value unchanged.
                    m_PreviousGrounded = m_IsGrounded;
                }
            }

            // The stun is held by forcing STUNNED each frame; when it expires, horizontal
            // knockback stops.
            if (stunTimer > 0)
            {
                stunTimer -= frameTime;
                ForceSetCharacterState(CharacterState.STUNNED);

                if (stunTimer <= 0)
                {
                    velocity.x = 0;
                    m_Stunned = false;
                }
            }

            // While invulnerable, each skinned renderer switches between the blink colour and its
            // original colour every m_BlinkTime; afterwards any renderer left on the blink colour
            // is restored.
            if (!m_Invincible && m_Health != null)
            {
                if (m_Health.IsInvulnerable)
                {
                    m_BlinkTimer -= frameTime;
                    if (m_BlinkTimer <= 0)
                    {
                        m_BlinkTimer = m_Stun.m_BlinkTime;
                        for (int i = 0; i < m_SkinnedMeshRenderers.Count; ++i)
                        {
                            SkinnedMeshRenderer renderer = m_SkinnedMeshRenderers[i];
                            if (renderer.material.color == m_NormalColors[renderer])
                            {
                                renderer.material.color = m_Stun.m_BlinkColor;
                            }
                            else
                            {
                                renderer.material.color = m_NormalColors[renderer];
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < m_SkinnedMeshRenderers.Count; ++i)
                    {
                        SkinnedMeshRenderer renderer = m_SkinnedMeshRenderers[i];
                        if (renderer.material.color != m_NormalColors[renderer])
                        {
                            renderer.material.color = m_NormalColors[renderer];
                        }
                    }
                }
            }

            // Invincibility starts once collected coins exceed the batches already spent by one
            // full batch. Example: batch 10, one batch spent, 23 coins gives 13 ≥ 10, so it
            // switches on and the count becomes 2.
            if (m_LevelProgressionManager != null && m_LevelProgressionManager.TemporaryCoinsCollected - (m_InvincibleCount * m_Invincibility.m_InvincibleNumberOfCoins) >= m_Invincibility.m_InvincibleNumberOfCoins
                && !m_Invincible)
            {
                SwitchInvincible(true);
                m_InvincibleCount++;
            }

            CheckForInteraction();
            // While invincible, the invincible mesh blinks and the timer runs; a further full
            // batch extends the time instead of ending it.
            if (m_Invincible)
            {
                m_InvincibleTimer -= frameTime;
                m_BlinkTimer -= frameTime;
                if (m_BlinkTimer <= 0)
                {
                    m_BlinkTimer = m_Stun.m_BlinkTime;
                    if (m_Invincibility.m_InvincibleMeshRenderer.material.color != m_InvincibleNormalColor)
                    {
                        m_Invincibility.m_InvincibleMeshRenderer.material.color = m_InvincibleNormalColor;
                    }
                    else
                    {
                        m_Invincibility.m_InvincibleMeshRenderer.material.color = m_Invincibility.m_InvincibleColor;
                    }
                }
                if (m_InvincibleTimer <= 0)
                {
                    if (m_LevelProgressionManager.TemporaryCoinsCollected - (m_InvincibleCount * m_Invincibility.m_InvincibleNumberOfCoins) >= m_Invincibility.m_InvincibleNumberOfCoins)
                    {
                        m_InvincibleTimer = m_Invincibility.m_InvincibleTime;
                        m_InvincibleCount++;
                    }
                    else
                    {
                        SwitchInvincible(false);
                    }
                }
            }

            // A dance request waits until the character stands on solid ground.
            if (m_MustDance && m_IsGroundedExcludeClimbables)
            {
                m_DanceTimer = m_DanceTime;
                m_MustDance = false;
            }
            if (m_DanceTimer > 0)
            {
                m_DanceTimer -= RealFrameTime;
                ForceSetCharacterState(CharacterState.DANCING);
                if (m_DanceTimer <= 0)
                {
                    ForceSetCharacterState(CharacterState.IDLE);
                }
            }

            if (State != CharacterState.IDLE_EDGE && m_AudioSource != null)
            {
                StopSound(m_ParticlesSounds.m_IdleEdgeSound);
            }

            // Standing still on solid ground, an edge is detected when the ray ahead finds no
            // floor within m_LedgeHeight and the ray behind does. Velocity is then zeroed and the
            // edge-idle sound loops.
            if (State != CharacterState.SLOPE_SLIDING && State != CharacterState.FLYING_BALLOON && potentialState != CharacterState.FLYING_BALLOON && m_IsGrounded &&
                (Mathf.Abs(velocity.x) < maxSpeedForIdle || (!onSlipperyPlatform && characterInput != null && Mathf.Abs(characterInput.X) < 0.2f)))
            {
                if (!Physics.Raycast(myTransform.position + myTransform.right * CurrentDirection * m_EdgeDetectionDistance, -myTransform.up, slopes.m_LedgeHeight, BackgroundLayerMask | (1 << passThroughLayer)) &&
                    Physics.Raycast(myTransform.position - myTransform.right * CurrentDirection * m_EdgeDetectionDistance, -myTransform.up, slopes.m_LedgeHeight, BackgroundLayerMask | (1 << passThroughLayer)))
                {
                    if (m_AudioSource != null && State != CharacterState.IDLE_EDGE)
                        PlaySound(m_ParticlesSounds.m_IdleEdgeSound, true);
                    State = CharacterState.IDLE_EDGE;
                    velocity.x = 0;
                }
            }

            // Commits this frame's state after all movement has requested its states.
            UpdateAnimation();

            // Cleared after use, so an auto-jump affects exactly one frame.
            autoJumpEnabled = false;

            if (isCrouchDying)
            {
                crouchDyingTimer -= RealFrameTime;
                if (crouchDyingTimer <= 0)
                {
                    isCrouchDying = false;
                    DoSquashDeath();
                }
            }
            if (isRepelled)
            {
                repelledTime -= RealFrameTime;
                if (repelledTime <= 0)
                {
                    isRepelled = false;
                }
            }

            // In the air, ladder holds and platform links are dropped and the launch delay counts
            // down. On the ground, a new balloon is allowed.
            if (!m_IsGrounded)
            {
                forbiddenDirectionOnLadder = 0;

                m_InteractedPlatform = null;
                m_InteractedPlatformCollider = null;
                m_BalloonLaunchTimer -= RealFrameTime;
            }
            else
            {
                m_AlreadyUsedBalloon = false;
            }

            // A won character stops moving horizontally and any balloon is popped.
            if (hasWon)
            {
                velocity.x = 0;
                if (balloon != null)
                {
                    balloon.Explode(true);
                }
            }

            previousVelocityX = velocity.x;
            previousVelocityY = velocity.y;

            m_BalloonCooldownTimer -= RealFrameTime;

            // Switch particles are turned off once the switch time has passed.
            if (m_SwitchTimer > 0)
            {
                m_SwitchTimer -= frameTime;
                if (m_SwitchTimer <= 0)
                {
                    if (m_Invincibility.m_InvincibleParticles)
                    {
                        m_Invincibility.m_InvincibleParticles.SetActive(false);
                    }
                    if (m_Invincibility.m_NormalParticles)
                    {
                        m_Invincibility.m_NormalParticles.SetActive(false);
                    }
                }
            }
            // Jump smoke is deactivated after its time, not destroyed, so the pool can reuse it.
            if (m_JumpSmokeTimer > 0)
            {
                m_JumpSmokeTimer -= RealFrameTime;
                if (m_JumpSmokeTimer <= 0)
                {
                    m_InstantiatedJumpSmoke.gameObject.SetActive(false);
                }
            }
            // Big smoke stays on only while sliding or running.
            if (State != CharacterState.SLOPE_SLIDING && State != CharacterState.CROUCH_SLIDING && State != CharacterState.RUNNING && smokeBig != null)
            {
                smokeBig.emit = false;
            }
            if (State != CharacterState.AIRBORNE_CROUCH && m_ParticlesSounds.m_HeadButtStateParticles != null)
            {
                m_ParticlesSounds.m_HeadButtStateParticles.emit = false;
            }
        }
        else
        {
            // An inactive controller is kept in IDLE.
            ForceSetCharacterState(CharacterState.IDLE);
            UpdateAnimation();
        }

		// Measured over real movement. Example: 0.1 units in 0.02 s gives 5.
		m_ActualVelocity = (myTransform.position - m_PreviousPosition) / RealFrameTime;
		m_PreviousPosition = myTransform.position;
	}

    protected void UpdateAnimation()
    {
		// Cleared first so next frame's ranked requests work again.
		characterStateForced = false;
        // Commits when the request differs or per-frame events are on and it is not NONE; an
        // auto-jump re-raises the current state without committing.
        if (((sendAnimationEventsEachFrame || potentialState != state) && potentialState != CharacterState.NONE) || autoJumpEnabled)
        {
            if (!autoJumpEnabled)
            {
                previousState = state;
                state = potentialState;
            }
            if (CharacterAnimationEvent != null)
            {
                CharacterAnimationEvent(state, previousState);
            }
            if (CompareTag("Player"))
            {
                GameEvent playerState = new GameEvent();
                playerState.m_Type = GameEventType.e_PlayerEnteredState;

                m_StateEventData.m_CurrentState = state;
                m_StateEventData.m_PreviousState = previousState;

                playerState.m_Data = m_StateEventData;
                if (m_EventManager != null)
                {
                    m_EventManager.SendEvent(playerState);
                }
            }
        }
        // Reset so next frame's ranking starts fresh; with no request, the committed state stays.
        potentialState = CharacterState.NONE;
    }
	
	/// <summary>
	/// Draws all rays in the editor, giving rays without a transform this object's transform the
	/// same way Awake does.
	/// </summary>
	void OnDrawGizmos(){
		if(feetColliders != null){
			foreach(RaycastCollider foot in feetColliders){
				if (foot.transform == null)
					foot.transform = transform;

				foot.DrawRayCast();
			}
		}
		if(headColliders != null){
			foreach(RaycastCollider head in headColliders){
				if (head.transform == null)
					head.transform = transform;

				head.DrawRayCast();
			}
		}
		if(sides != null){
			foreach(RaycastCollider side in sides){
				if (side.transform == null)
					side.transform = transform;

				side.DrawRayCast();
			}
		}
	}

	public void SwitchCape(bool isSwitchedOn)
	{
		if (m_Cape != null)
		{
			m_Cape.gameObject.SetActive(isSwitchedOn);
		}
	}

	/// <summary>
	/// Does nothing without an invincible model. The balloon's animation state is saved, the
	/// parameter sets are swapped and the balloon is restored, so flight continues across the
	/// change.
	/// </summary>
	public void SwitchInvincible(bool isInvincible)
	{
		if (m_Invincibility.m_InvincibleGameObject != null)
		{
			bool wasBalloonEnabled = false;
			Balloon.BalloonState previousState = Balloon.BalloonState.e_Idle;
			float currentScale = 0;
			float targetScale = 0;
			float t = 0;
			bool timeOver = false;
			if (balloon != null && balloon.IsEnabled)
			{
				balloon.Disable(out currentScale, out targetScale, out previousState, out t, out timeOver);
				wasBalloonEnabled = true;
			}

			// The emitter is read and stopped before the swap, because smokeBig then refers to the
			// other set.
			bool was = false;
			if (smokeBig != null)
			{
				was = smokeBig.emit;
				smokeBig.emit = false;
			}

			m_Invincible = isInvincible;

			if (was && smokeBig != null)
			{
				smokeBig.emit = true;
			}

			// Only the animator for the current form stays enabled.
			m_InvincibleAnimator.SetEnabled(m_Invincible);
			m_NormalAnimator.SetEnabled(!m_Invincible);

			// It kept disabling the balloon for some reason if not done this way.
			if (wasBalloonEnabled)
			{
				balloon.Enable(currentScale, targetScale, previousState, t, timeOver);
			}

			if (m_Invincible)
			{
				// The new model takes the old one's rotation so the swap does not visibly turn.
				m_Invincibility.m_InvincibleGameObject.transform.rotation = m_Invincibility.m_NormalGameObject.transform.rotation;
				m_InvincibleTimer = m_Invincibility.m_InvincibleTime;

				PlayOneShotSound(m_Invincibility.m_InvincibleSound);
				if (m_Invincibility.m_InvincibleParticlesPrefab != null)
				{
					m_Invincibility.m_InvincibleParticles = ObjectPool.Instance.Instantiate(m_Invincibility.m_InvincibleParticlesPrefab, transform.position, Quaternion.identity);
					m_Invincibility.m_InvincibleParticles.SetActive(true);
				}
			}
			else
			{
				m_Invincibility.m_NormalGameObject.transform.rotation = m_Invincibility.m_InvincibleGameObject.transform.rotation;
				m_Invincibility.m_InvincibleMeshRenderer.material.color = m_InvincibleNormalColor;
				if (!m_ResetInvincibleObject)
				{
					PlayOneShotSound(m_Invincibility.m_NormalSound);
					if (m_Invincibility.m_NormalParticlesPrefab != null)
					{
						m_Invincibility.m_NormalParticles = ObjectPool.Instance.Instantiate(m_Invincibility.m_NormalParticlesPrefab, myTransform.position, Quaternion.identity);
						m_Invincibility.m_NormalParticles.SetActive(true);
					}
				}
			}
			m_SwitchTimer = m_Invincibility.m_SwitchTime;

			// Per-frame events are briefly turned on so UpdateAnimation sends the current state to
			// the newly enabled animator even though it has not changed.
			bool sendTempAnimationEvent = sendAnimationEventsEachFrame;
			sendAnimationEventsEachFrame = true;
			ForceSetCharacterState(State);
			UpdateAnimation();
			sendAnimationEventsEachFrame = sendTempAnimationEvent;

            m_SkillEvent.m_Type = GameEventType.e_PlayerTurnedInvincible;
            m_SkillEventData.m_IsSkillActivated = m_Invincible;
            SendSkillEvent();
		}
	}

	private void CheckForInteraction()
	{
		// Works only with SimpleCharacterInput; starting interaction takes priority over stopping
		// when both are pressed.
		if (m_InteractiveObject != null && characterInput is SimpleCharacterInput)
		{
			if (((SimpleCharacterInput)characterInput).m_Interact)
			{
				m_InteractiveObject.StartInteractionWithPlayer(this);
			}
			else if (((SimpleCharacterInput)characterInput).m_StopInteraction)
			{
				m_InteractiveObject.StopInteractionWithPlayer(this);
			}
		}
	}

	/// <summary>
	/// Damages the player from every Spikes collider inside the kill-zone sphere, skipped while
	/// invincible.
	/// </summary>
	private void CheckForSpikes()
	{
		if (CompareTag("Player") && !m_Invincible)
		{
			Collider[] hits = Physics.OverlapSphere(myTransform.position, m_Invincibility.m_InvincibleRadiusKillZone);
			foreach (Collider collider in hits)
			{
				if (collider.CompareTag("Spikes"))
				{
					m_Health.Damage(m_CollidersObjectsManager.GetColliderComponent<DamageAmount>(collider).m_DamageAmount, 1);
				}
			}
		}
	}

	/// <summary>
	/// Makes every enemy inside the kill-zone sphere, with line of sight, react to the player.
	/// </summary>
	private void CheckForEnemy()
	{
		if (CompareTag("Player") && !m_Invincible)
		{
			Collider[] hits = Physics.OverlapSphere(m_Invincibility.m_NormalGameObject.transform.position, m_Invincibility.m_InvincibleRadiusKillZone);
			foreach (Collider collider in hits)
			{
				if (collider.CompareTag("Enemy") && CheckForLineOfSight(myTransform.position, collider.transform.position, "Enemy"))
				{
					m_CollidersObjectsManager.GetColliderComponent<EnemyBounceAndFall>(collider).CollidesWithPlayer(gameObject.collider);
				}
			}
		}
	}

	/// <summary>
	/// Line of sight is blocked only by a hit carrying this controller's own tag and not otherTag;
	/// hits with any other tag do not block.
	/// </summary>
	private bool CheckForLineOfSight(Vector3 origin, Vector3 target, string otherTag)
	{
		RaycastHit[] hits = Physics.RaycastAll(origin, target, (target - origin).magnitude, BackgroundLayerMask);
		bool lineOfSight = true;
		foreach (RaycastHit hit in hits)
		{
			if (!hit.collider.CompareTag(otherTag) && hit.collider.CompareTag(m_Tag))
			{
				lineOfSight = false;
			}
		}
		return lineOfSight;
	}

	/// <summary>
	/// All sound methods pass straight to m_AudioSource, which Awake guarantees exists.
	/// </summary>
	public void PlayOneShotSound(AudioClip clip)
	{
        m_AudioSource.PlayOneShot(clip);
	}

	public void PlayOneShotSoundOverride(AudioClip clip)
	{
        m_AudioSource.PlayOneShotOverride(clip);
	}

	public void PlaySound(AudioClip clip, bool looping)
	{
        m_AudioSource.Play(clip, looping);
	}

	public void StopAudio()
	{
        m_AudioSource.StopAllSounds();
	}

	public void StopSound(AudioClip clip)
	{
        m_AudioSource.Stop(clip);
	}

	protected void MoveInXDirection(bool grounded)
	{
		// Speeds are refreshed from the active parameter set each frame, so a change of
		// invincibility takes effect at once.
		m_ActualWalkSpeed = movement.walkSpeed;
		m_ActualRunSpeed = movement.runSpeed;
		float acceleration = movement.acceleration;
		// On the landing frame, knockback and the slope-jump cap end.
		if (grounded && !m_PreviousGrounded)
		{
			isRepelled = false;
			m_JumpingOffSlope = false;
		}
		if (!grounded)
		{
			m_OnSlidingPlatform = false;
		}

		// Footsteps.
		if (State == CharacterState.WALKING)
		{
			// Footsteps cycle through the list at walking or running intervals. Example: at 0.3 s
			// per step, a 0.9 s walk plays three clips.
			footstepTimer += RealFrameTime;
			if (m_ParticlesSounds.footsteps.Count != 0 && footstepTimer >= m_ParticlesSounds.footstepDurationWalking)
			{
				PlayOneShotSoundOverride(m_ParticlesSounds.footsteps[footStepToPlay]);
				footStepToPlay++;
				footStepToPlay %= m_ParticlesSounds.footsteps.Count;
				footstepTimer = 0;
			}
		}
		else if (State == CharacterState.RUNNING)
		{
			footstepTimer += RealFrameTime;
			if (footstepTimer >= m_ParticlesSounds.footstepDurationRunning && m_ParticlesSounds.footsteps.Count != 0)
			{
				PlayOneShotSoundOverride(m_ParticlesSounds.footsteps[footStepToPlay]);
				footStepToPlay++;
				footStepToPlay %= m_ParticlesSounds.footsteps.Count;
				footstepTimer = 0;
			}
		}

		// Move character.
		float input = characterInput != null ? characterInput.X : 0;

		// At an edge with edge blocking on, input toward the drop is ignored.
		if (m_EdgeBlocksMovement && State == CharacterState.IDLE_EDGE && Mathf.Sign(input) == Mathf.Sign(CurrentDirection))
		{
			input = 0;
		}

		// An air crouch drops straight down.
		if (State == CharacterState.AIRBORNE_CROUCH)
		{
			input = 0;
			velocity.x = 0;
		}
		if (m_DanceTimer > 0 || m_MustDance)
		{
			input = 0;
		}
		// Pushing into the forbidden ladder direction is ignored but allows a ladder jump; pushing
		// away resumes climbing and allows one auto-stick.
		if (input != 0 && forbiddenDirectionOnLadder != 0)
		{
			if (Mathf.Sign(input) == forbiddenDirectionOnLadder)
			{
				jumpOnLadderEnabled = true;
				input = 0;
			}
			else if (Mathf.Sign(input) == -forbiddenDirectionOnLadder)
			{
				forbiddenDirectionOnLadder = 0;
				ForceSetCharacterState(CharacterState.CLIMBING);
				m_AutoStickLadderTemporary = true;
			}
		}

		// Just after a slide, input against the current motion is ignored.
		if (m_GettingUpFromCrouchSlideTimer > 0)
		{
			m_GettingUpFromCrouchSlideTimer -= frameTime;
			if (input != 0 && Mathf.Sign(input) != Mathf.Sign(velocity.x))
			{
				input = 0;
			}
		}

		// Steering during a fast crouch slide allows standing up.
		if (State == CharacterState.CROUCH_SLIDING && input != 0 && Mathf.Abs(velocity.x) > crouch.minVelocityForStopSlide)
		{
			m_CanGetUp = true;
		}
		// The crouch timer starts when the crouch settles and unlocks standing when it runs out.
		if (State == CharacterState.CROUCHING)
		{
			if (!m_CanGetUp && m_CrouchTimer <= 0)
			{
				m_CrouchTimer = m_CrouchTime;
			}
			m_CrouchTimer -= frameTime;
			if (m_CrouchTimer <= 0)
			{
				m_CanGetUp = true;
			}
		}
		// Entering a slide locks turning for m_TurnTime; once the timer runs out outside a slide,
		// turning is allowed again.
		if (State == CharacterState.CROUCH_SLIDING && m_TurnTimer <= 0)
		{
			m_CanTurn = false;
			m_TurnTimer = m_TurnTime;
		}
		else
		{
			m_TurnTimer -= frameTime;
			if (m_TurnTimer <= 0)
			{
				m_CanTurn = true;
			}
		}
		if (!m_CanTurn && Mathf.Sign(input) != Mathf.Sign(velocity.x))
		{
			input = 0;
		}

		// Stun, knockback and crouch cancel all input after the earlier checks.
		if (stunTimer > 0 || isRepelled)
		{
			input = 0;
		}
		if (isCrouching)
		{
			input = 0;
		}

		// Drag is a per-frame multiplier. Example: drag 5 at 0.02 s gives 0.9, so speed falls by
		// 10% each frame. Air drag and slide drag replace ground drag.
		float drag = 1.0f - currentDrag * RealFrameTime;
		if (jumpCount > 0 || !grounded)
		{
			drag = 1.0f - jump.drag * RealFrameTime;
		}
		if (isCrouchSliding)
		{
			drag = 1.0f - crouchSlideDrag * RealFrameTime;
		}

		// During the opposite-direction window, input is replaced by half strength away from the
		// wall.
		if (wall.canWallJump && oppositeDirectionTimer > 0)
		{
			oppositeDirectionTimer -= frameTime;
			if (wallJumpDirection == RC_Direction.RIGHT)
			{
				input = -0.5f;
			}
			else if (wallJumpDirection == RC_Direction.LEFT)
			{
				input = 0.5f;
			}
		}

		bool canSlide = false;
		// On the ground, a slope slide steers down the slope with its own acceleration. Drag is
		// dropped while moving with the slope, and no drag applies in the air.
		if (State == CharacterState.SLOPE_SLIDING)
		{
			canSlide = true;
			if (grounded)
			{
				input = m_SlopeDirection;
				if (m_SlopeDirection != 0 && Mathf.Sign(m_SlopeDirection) == Mathf.Sign(velocity.x))
				{
					drag = 1.0f;
				}
				else
				{
					drag = 1.0f - crouch.m_SlopeSlideHorizontalDrag * RealFrameTime;
				}
				acceleration = crouch.m_SlopeSlideAcceleration;
			}
			else
			{
				drag = 1.0f;
			}
		}
		else if (m_IsJumpingFromSlopeSliding)
		{
			drag = 1.0f - crouch.m_SlopeJumpingDrag * RealFrameTime;
		}

		// Flight bypasses this input; balloon steering is handled below.
		if (State == CharacterState.FLYING_BALLOON)
		{
			input = 0;
			drag = 1;
		}

		bool hasMoved = false;
		if (input != 0)
		{
			// Skipped when the parent platform takes over X, or while dragging an object.
			if (myParent == null || !myParent.overrideX)
			{
				if (m_PushPullObject == null)
				{
					// Partial analog input caps speed at walking, full input at running.
					bool nearPoint = false;
					if (input > 0 && input < 1 || input < 0 && input > -1)
					{
						nearPoint = true;
					}
					// Acceleration is added first and drag applied after.
					float vel = velocity.x + frameTime * acceleration * input;
					if (m_ActualWalkSpeed == movement.walkSpeed || canSlide)
						vel *= drag;
					// During a slope slide or slope jump, the cap is the slope-slide maximum.
					if (canSlide || m_JumpingOffSlope)
					{
						if (velocity.x > crouch.m_SlopeSlideMaxSpeed && input >= 0 ||
							velocity.x < (crouch.m_SlopeSlideMaxSpeed * -1) && input <= 0)
						{
							velocity.x = velocity.x * drag;
						}
						else
						{
							velocity.x = vel;
							if (velocity.x > crouch.m_SlopeSlideMaxSpeed)
							{
								velocity.x = crouch.m_SlopeSlideMaxSpeed;
							}
							if (velocity.x < -1 * crouch.m_SlopeSlideMaxSpeed)
							{
								velocity.x = -1 * crouch.m_SlopeSlideMaxSpeed;
							}
						}
					}
					else if (climbing.allowClimbing && startedClimbing)
					{
						// Climbing uses a fixed horizontal speed set by input sign.
						velocity.x = vel;
						float horizontalModifier = GetInputVector().x;
						if (velocity.x > climbing.horizontalSpeed * horizontalModifier)
						{
							velocity.x = climbing.horizontalSpeed * horizontalModifier;
						}
						if (velocity.x < climbing.horizontalSpeed * horizontalModifier)
						{
							velocity.x = climbing.horizontalSpeed * horizontalModifier;
						}
					}
					else if (nearPoint)
					{
						// Above the cap in the input's direction, speed decays by drag instead of
						// snapping down. Example: walk cap 4 at speed 6 with input 0.5 gives 6 ×
						// drag.
						if (velocity.x > m_ActualWalkSpeed && input >= 0 ||
							velocity.x < (m_ActualWalkSpeed * -1) && input <= 0)
						{
							velocity.x = velocity.x * drag;
						}
						else
						{
							velocity.x = vel;
							if (velocity.x > m_ActualWalkSpeed)
							{
								velocity.x = m_ActualWalkSpeed;
							}
							else if (velocity.x < -1 * m_ActualWalkSpeed)
							{
								velocity.x = -1 * m_ActualWalkSpeed;
							}
						}
					}
					else
					{
						if (velocity.x > m_ActualRunSpeed && input >= 0 ||
							velocity.x < (m_ActualRunSpeed * -1) && input <= 0)
						{
							velocity.x = velocity.x * drag;
						}
						else
						{
							velocity.x = vel;
							if (velocity.x > m_ActualRunSpeed)
							{
								velocity.x = m_ActualRunSpeed;
							}
							else if (velocity.x < -1 * m_ActualRunSpeed)
							{
								velocity.x = -1 * m_ActualRunSpeed;
							}
						}
					}
					hasMoved = true;
				}
			}
		}
		// With no input applied, drag slows the character, except in flight or while dragging.
		if (!hasMoved && State != CharacterState.FLYING_BALLOON && m_PushPullObject == null)
		{
			velocity.x = velocity.x * drag;
		}

		m_PreviousCharacterInputX = input;

		if (State == CharacterState.FLYING_BALLOON)
		{
			// Balloon steering eases toward input × flying speed; pressing against the balloon's
			// blocked side pushes it back the other way instead.
			bool forced = false;
			if (balloon.m_HorizontalForbiddenDirection == 0 || (characterInput.X != 0 && Mathf.Sign(characterInput.X) != balloon.m_HorizontalForbiddenDirection))
			{
				velocity.x = Mathf.Lerp(velocity.x, GetInputVector().x * movement.m_FlyingSpeed, RealFrameTime * movement.m_FlyingSpeedInputAcceleration);
			}
			else
			{
				forced = true;
				velocity.x = Mathf.Lerp(velocity.x, -balloon.m_HorizontalForbiddenDirection * movement.m_BalloonBounceSpeed, RealFrameTime * movement.m_BalloonBounceAcceleration);
			}

			// While activating, only the end of activation is watched; afterwards the state
			// follows horizontal speed.
			if (m_BalloonState == FlyingBalloonState.e_Activating)
			{
				if (!balloon.IsActivating())
				{
					m_BalloonState = FlyingBalloonState.e_Idle;
					ForceSetCharacterState(CharacterState.FLYING_BALLOON);
				}
			}
			else if (Mathf.Abs(velocity.x) > maxSpeedForIdle)
			{
				// Starting to move or reversing flags a horizontal balloon transition for the
				// animator.
				if (Mathf.Abs(previousVelocityX) < maxSpeedForIdle || Mathf.Sign(previousVelocityX) != Mathf.Sign(velocity.x))
				{
					m_BalloonTransitionX = true;
				}
				if (!forced)
				{
					m_BalloonState = FlyingBalloonState.e_Forward;
				}
				else
				{
					m_BalloonState = FlyingBalloonState.e_PushedBack;
				}
				ForceSetCharacterState(CharacterState.FLYING_BALLOON);
			}
			else
			{
				m_BalloonState = FlyingBalloonState.e_Idle;
				ForceSetCharacterState(CharacterState.FLYING_BALLOON);
			}
		}
		else if (m_PushPullObject != null)
		{
			// While dragging, the character's X is tied to the object.
			m_PushPullObjectOffset = m_PushPullObject.transform.position.x - myTransform.position.x;

			// Set-up first eases the character to the grip offset, playing a walk, and snaps
			// within 0.01.
			if (m_PushPullSetUp)
			{
				Vector3 newPosition = myTransform.position;
				if (Mathf.Abs(m_PushPullObjectOffset + m_PushPullTargetOffsetX) >= 0.01f)
				{
					newPosition.x = Mathf.Lerp(myTransform.position.x, m_PushPullObject.transform.position.x + m_PushPullTargetOffsetX, m_PushPull.m_SetUpSpeed * RealFrameTime);
					m_PushPullObjectOffset = m_PushPullObject.transform.position.x - newPosition.x;
					ForceSetCharacterState(CharacterState.WALKING);
				}
				if (Mathf.Abs(m_PushPullObjectOffset + m_PushPullTargetOffsetX) < 0.01f)
				{
					m_PushPullSetUp = false;
					newPosition.x = m_PushPullObject.transform.position.x + m_PushPullTargetOffsetX;
				}
				myTransform.position = newPosition;

			}
			else
			{
				// Once gripped, input toward a blocked side of the object, or into a wall hit by
				// the side rays, stops movement; otherwise the object moves at push/pull speed.
				float sideColliderHitDirection = 0;
				if (m_SideColliderHitDirection == RC_Direction.LEFT)
				{
					sideColliderHitDirection = -1;
				}
				else if (m_SideColliderHitDirection == RC_Direction.RIGHT)
				{
					sideColliderHitDirection = 1;
				}

				if (m_PushPullObject.m_HorizontalForbiddenDirection != 0 && Mathf.Sign(characterInput.X) == m_PushPullObject.m_HorizontalForbiddenDirection ||
					m_HasHitSides && characterInput.X != 0 && Mathf.Sign(characterInput.X) == sideColliderHitDirection)
				{
					velocity.x = 0;
				}
				else
				{
					velocity.x = characterInput.X * m_PushPull.m_PushPullSpeed;
				}

				// The object is given the same horizontal velocity as the character.
				Vector2 newVelocity = m_PushPullObject.Velocity;
				newVelocity.x = velocity.x;
				m_PushPullObject.Velocity = newVelocity;

				// The state is pushing or pulling by input against m_PushPullDirection; each sound
				// plays once per change.
				if (characterInput.X == 0)
				{
					ForceSetCharacterState(CharacterState.PUSHING_IDLE);
					m_CurrentDragSoundState = DragSoundState.e_Idle;
				}
				else if (Mathf.Sign(characterInput.X) == 1 && m_PushPullDirection == RC_Direction.RIGHT ||
					Mathf.Sign(characterInput.X) == -1 && m_PushPullDirection == RC_Direction.LEFT)
				{
					ForceSetCharacterState(CharacterState.PUSHING);
					if (m_CurrentDragSoundState != DragSoundState.e_Pushing)
					{
						PlayOneShotSound(m_PushPull.m_PushSound);
						m_CurrentDragSoundState = DragSoundState.e_Pushing;
					}
				}
				else if (Mathf.Sign(characterInput.X) == -1 && m_PushPullDirection == RC_Direction.RIGHT ||
					Mathf.Sign(characterInput.X) == 1 && m_PushPullDirection == RC_Direction.LEFT)
				{
					ForceSetCharacterState(CharacterState.PULLING);
					if (m_CurrentDragSoundState != DragSoundState.e_Pulling)
					{
						PlayOneShotSound(m_PushPull.m_PullSound);
						m_CurrentDragSoundState = DragSoundState.e_Pulling;
					}
				}

				// The grip is let go when too far from the object, off the ground, or when the
				// object asks for it.
				if (Vector3.Distance(myTransform.position, m_PushPullObject.collider.ClosestPointOnBounds(myTransform.position)) >= m_PushPull.m_ReleaseObjectDistance || !grounded || m_PushPullObject.ReleaseDraggable)
				{
					ReleaseDraggableObject();
				}
			}

			// Releasing the push/pull button lets go at any point.
			if (((SimpleCharacterInput)characterInput).m_PushPullEnd)
			{
				ReleaseDraggableObject();
			}
		}

		// Euler Z in 0..360 is treated as a signed tilt: 350 counts as -10, and only tilts of at
		// least m_SlopeBias are recorded.
		if (grounded)
		{
			if (myTransform.rotation.eulerAngles.z <= 180)
			{
				if ((Mathf.Abs(myTransform.rotation.eulerAngles.z) >= m_SlopeBias))
				{
					m_SlopeBeforeJump = myTransform.rotation.eulerAngles.z;
				}
			}
			else if (myTransform.rotation.eulerAngles.z > 180)
			{
				if ((Mathf.Abs(myTransform.rotation.eulerAngles.z - 360) >= m_SlopeBias))
				{
					m_SlopeBeforeJump = myTransform.rotation.eulerAngles.z;
				}
			}
		}

		// Being pushed overrides all horizontal motion.
		if (IsPushed)
		{
			velocity.x = 0;
			ForceSetCharacterState(CharacterState.PUSHED_AWAY);
		}

		// Climbing down follows horizontal input, except toward the forbidden ladder direction.
		if (IsClimbingUpOrDown && characterInput.Y < 0)
		{
			if (forbiddenDirectionOnLadder == 0 || Mathf.Sign(GetInputVector().x) == -Mathf.Sign(forbiddenDirectionOnLadder))
			{
				velocity.x = climbing.horizontalSpeed * GetInputVector().x;
			}
		}

		if (myParent == null || !myParent.overrideX)
		{
			// Skips tiny velocities, but always runs while hanging.
			if (Mathf.Abs(velocity.x) > movement.skinSize || isLedgeHanging)
			{
				float amount = velocity.x * frameTime;
				if (grounded)
				{
					// Grounded and off the starting depth with nothing ahead in that depth, the
					// character is turned to steer back. Input against the facing restarts the
					// correction from here.
					if (Mathf.Abs(myTransform.position.z - m_InitialZ) > 0.1f && !IsPushed &&
						!Physics.Raycast(myTransform.position, myTransform.forward * Mathf.Sign(myTransform.position.z - m_InitialZ), 2.0f))
					{
						if (m_ZBeforeReset == m_InitialZ)
						{
							m_ZBeforeReset = myTransform.position.z;
						}
						Vector3 newEuler = myTransform.localEulerAngles;
						if (Mathf.Sign(input) == -Mathf.Sign(CurrentDirection))
						{
							newEuler.y = 0;
							m_ZBeforeReset = myTransform.position.z;
						}
						float rotationDirection = 1;
						// The character turns one way for the first half of the return and the
						// other way for the second half. Example: start at depth 2, now 0.8, so
						// 0.8 < 1 and the direction is -1.
						if (Mathf.Abs(myTransform.position.z - m_InitialZ) < Mathf.Abs(m_ZBeforeReset - m_InitialZ) * 0.5f)
						{
							rotationDirection = -1;
						}
						newEuler.y += rotationDirection * Mathf.Sign(m_ZBeforeReset - m_InitialZ) * velocity.x * movement.m_RotationSpeedToRetrieveAxis * RealFrameTime;
						myTransform.localEulerAngles = newEuler;
					}
				}

				// Motion is along the character's right, so it follows slopes and rotation.
				myTransform.position += amount * myTransform.right;
				// Within 0.1 of the starting depth, the character is snapped to it with rotation
				// cleared.
				if (!IsPushed && m_ZBeforeReset != m_InitialZ)
				{
					if (Mathf.Abs(myTransform.position.z - m_InitialZ) <= 0.1f)
					{
						Vector3 newPosition = myTransform.position;
						newPosition.z = m_InitialZ;
						myTransform.position = newPosition;
						m_ZBeforeReset = m_InitialZ;

						Vector3 newEuler = myTransform.localEulerAngles;
						newEuler.y = 0;
						myTransform.localEulerAngles = newEuler;
					}
				}

				// Interact with objects blocking him.
				RaycastHit hit;
				// A ray is cast back over this frame's step to catch anything it crossed. Rotated
				// or field-bound characters use their own right.
				Vector3 direction = Vector3.right;
				if (onRotatingPlatform || m_AlteredGravity)
				{
					direction = myTransform.right;
				}
				if (amount < 0 && Physics.Raycast(myTransform.position + Mathf.Abs(amount) * direction, -direction, out hit, Mathf.Abs(amount), BackgroundLayerMask))
				{
					if (!hit.collider.CompareTag(m_Tag))
					{
						if (!hit.collider.CompareTag("Enemy"))
						{
							// Only ceilings or walls steeper than maxRotation stop the character;
							// gentle slopes let it through.
							if (Vector3.Dot(myTransform.up, hit.normal) < 0 || Vector3.Angle(-myTransform.right * CurrentDirection, hit.normal) < 90 - slopes.maxRotation)
							{
								// Snaps the character to the wall at side-ray reach and stops it.
								myTransform.position = hit.point + direction * (sides[0].distance + sides[0].offset.x);
								velocity.x = 0;
							}
						}
						else if (CompareTag("Player") && CheckForLineOfSight(myTransform.position, hit.collider.transform.position, "Enemy"))
						{
							// A crossed enemy in line of sight gets a side collision.
							m_CollidersObjectsManager.GetColliderComponent<EnemyBounceAndFall>(hit.collider).CollidesWithSides(this, m_HitBox);
						}
					}
				}
				else if (amount > 0 && Physics.Raycast(myTransform.position - Mathf.Abs(amount) * direction, direction, out hit, Mathf.Abs(amount), BackgroundLayerMask)
					&& !hit.collider.CompareTag(m_Tag))
				{
					if (!hit.collider.CompareTag("Enemy"))
					{
						if (Vector3.Dot(myTransform.up, hit.normal) < 0 ||
							Vector3.Angle(-myTransform.right * CurrentDirection, hit.normal) < 90 - slopes.maxRotation)
						{
							myTransform.position = hit.point - direction * (sides[0].distance + sides[0].offset.x);
							velocity.x = 0;
						}
					}
					else if (CompareTag("Player") && CheckForLineOfSight(myTransform.position, hit.collider.transform.position, "Enemy"))
					{
						m_CollidersObjectsManager.GetColliderComponent<EnemyBounceAndFall>(hit.collider).CollidesWithSides(this, m_HitBox);
					}
				}
			}
		}

		// Interaction with walls or ledge hang
		float totalAdjustment = 0.0f;

		// The side-ray pass collects the ledge-grab candidates, wall-slide candidates and the
		// largest push-out.
		int highestSideCollidersHit = 0;
		Collider colliderToGrab = null;
		RaycastCollider highestSideCollider = null;

		int wallSlideCollidersHit = 0;
		RaycastCollider wallSlideCollision = null;
		isWallSliding = false;
		isWallHolding = false;
		
		m_HasHitSides = false;
		bool hasHit = false;
		Vector3 lastNormal = Vector3.zero;
		for(int z = 0; z < sides.Length; z++)
		{
			RaycastHit adjustment; 
			float wallSlideOffset = 0;
			// While crouched with height reduction, side rays above the cut-off are ignored.
			if (!isCrouching || !crouch.useHeightReduction || sides[z].offset.y <= crouch.ignoredSideCollidersHigherThan)
			{
				// In the air the rays reach further, for auto-grab while falling or for wall
				// slides; on the ground they reach slightly further while push/pull is held.
				if (!grounded)
				{
					if (ledgeHanging.autoGrab && velocity.y < 0)
					{
						wallSlideOffset = ledgeHanging.autoGrabDistance;
					}
					else if (wall.canWallSlide)
					{
						wallSlideOffset = wall.wallSlideAdditionalDistance;
					}
				}
				else if (m_PushPull.m_PushPullEnabled && ((SimpleCharacterInput)characterInput).m_PushPull)
				{
					wallSlideOffset = .1f;
				}
				adjustment = sides[z].GetCollision(BackgroundLayerMask, wallSlideOffset);
				bool ignoreAdjusment = false;
				bool hit = false;
				if (adjustment.collider != null)
				{
					// Counts as a wall hit if it is an enemy, spikes, an overhang or a face
					// steeper than maxRotation. Example: with maxRotation 45, a normal 30° from
					// the reversed ray counts, one 60° off does not.
					if (adjustment.collider.CompareTag("Enemy")
						|| adjustment.collider.CompareTag("Spikes")
						|| (Vector3.Dot(myTransform.up, adjustment.normal) < 0 ||
						Vector3.Angle(-(myTransform.localRotation * sides[z].GetVectorForDirection()), adjustment.normal) < 90 - slopes.maxRotation))
					{
						hit = true;
					}
				}
				if (hit && adjustment.collider != null)
				{
					// The first wall hit on the side being faced records the side collider, except
					// the side of a dragged object; facing is reversed while dragging.
					if (!hasHit)
					{
						int current = CurrentDirection;
						if (m_PushPullObject != null)
						{
							current *= -1;
						}
						if (sides[z].direction != m_PushPullDirection &&
							(sides[z].direction == RC_Direction.RIGHT && Mathf.Sign(current) == 1 ||
							sides[z].direction == RC_Direction.LEFT && Mathf.Sign(current) == -1))
						{
							m_HasHitSides = true;
							m_SideCollider = adjustment.collider;
							m_SideColliderHitDirection = sides[z].direction;
							hasHit = true;
						}
						else
						{
							m_SideColliderHitDirection = RC_Direction.NONE;
						}
					}
					// The player takes spike damage unless invulnerable. An enemy in line of sight
					// gets a side collision, and an enemy turned off by it, or touched while
					// invulnerable, is not pushed out of.
					if (CompareTag("Player"))
					{
						if (adjustment.collider.CompareTag("Spikes"))
						{
							if (!m_Health.IsInvulnerable)
							{
								m_Health.Damage(m_CollidersObjectsManager.GetColliderComponent<DamageAmount>(adjustment.collider).m_DamageAmount, CurrentDirection);
							}
						}
						else if (adjustment.collider.CompareTag("Enemy"))
						{
							if (!m_Health.IsInvulnerable || m_Invincible)
							{
								if (CheckForLineOfSight(myTransform.position, adjustment.collider.transform.position, "Enemy"))
								{
									m_CollidersObjectsManager.GetColliderComponent<EnemyBounceAndFall>(adjustment.collider).CollidesWithSides(this, m_HitBox);
									if (State == CharacterState.SLOPE_SLIDING && m_ParticlesSounds.m_SlopeSlideHitParticlesPrefab != null)
									{
										ObjectPool.Instance.Instantiate(m_ParticlesSounds.m_SlopeSlideHitParticlesPrefab, myTransform.position, Quaternion.identity);
									}
									if (!adjustment.collider.enabled)
									{
										ignoreAdjusment = true;
									}
								}
							}
							else
							{
								ignoreAdjusment = true;
							}
						}
                        
					}
					else if (CompareTag("Enemy"))
					{
						// An enemy does not push out of the player; it reacts only to a player who
						// is ledge hanging.
						if (adjustment.collider.CompareTag("Player"))
						{
							if (CheckForLineOfSight(myTransform.position, adjustment.collider.transform.position, "Player"))
							{
								HitBox hitBox = m_CollidersObjectsManager.GetColliderComponent<HitBox>(adjustment.collider);
								if (hitBox.Hero is RaycastCharacterController && ((RaycastCharacterController)hitBox.Hero).IsLedgeHanging)
								{
									(this as EnemyBounceAndFallOld).CollidesWithSides(((RaycastCharacterController)hitBox.Hero), hitBox);
								}
							}
							ignoreAdjusment = true;
						}
					}
					// The ledge and wall-slide switches are looked up only for non-hazard
					// colliders.
					SlideHangEnabler slideHangEnabler = !adjustment.collider.CompareTag("Spikes") &&
						!adjustment.collider.CompareTag("Enemy") && (ledgeHanging.canLedgeHang || wall.canWallSlide) ?
						m_CollidersObjectsManager.GetColliderComponent<SlideHangEnabler>(adjustment.collider) : null;

					// While falling in the air, a hit by either highest side ray on a
					// ledge-enabled collider becomes a grab candidate, unless a dismountable
					// gravity field forbids ledges.
					if (!adjustment.collider.CompareTag("Spikes") && !adjustment.collider.CompareTag("Enemy") 
						&& ledgeHanging.canLedgeHang && !grounded && velocity.y <= 0)
					{ 
						if (slideHangEnabler == null || slideHangEnabler.ledgeHangEnabled)
						{
							if (!m_AlteredGravity || !m_GravityField.m_PlayerDismount || m_GravityField.m_AllowLedgeHanging)
							{
								if (sides[z].direction == RC_Direction.RIGHT)
								{
									if (sides[z] == highestSideColliders[1] || sides[z] == highestSideColliders[0])
									{
										highestSideCollidersHit++;
										ledgeHangDirection = RC_Direction.RIGHT;
										colliderToGrab = adjustment.collider;
										if (sides[z] == highestSideColliders[1])
										{
											highestSideCollider = highestSideColliders[1];
										}
										else
										{
											highestSideCollider = highestSideColliders[0];
										}
									}
								}
								if (sides[z].direction == RC_Direction.LEFT)
								{
									if (sides[z] == highestSideColliders[1] || sides[z] == highestSideColliders[0])
									{
										highestSideCollidersHit++;
										ledgeHangDirection = RC_Direction.LEFT;
										colliderToGrab = adjustment.collider;
										if (sides[z] == highestSideColliders[1])
										{
											highestSideCollider = highestSideColliders[1];
										}
										else
										{
											highestSideCollider = highestSideColliders[0];
										}
									}
								}
							}
						}
					}
					// In the air, a highest side ray within wall-slide reach becomes a wall-slide
					// candidate.
					if (wall.canWallSlide || wall.canWallJump)
					{
						if (!grounded)
						{
							if (sides[z] == highestSideColliders[1] || sides[z] == highestSideColliders[0])
							{
								if (adjustment.distance <= (sides[z].distance + wall.wallSlideAdditionalDistance))
								{
									if (slideHangEnabler == null || slideHangEnabler.wallSlideEnabled)
									{
										if (!m_AlteredGravity || !m_GravityField.m_PlayerDismount)
										{
											wallSlideCollidersHit++;
											wallSlideDirection = sides[z].direction;
											if (sides[z] == highestSideColliders[1])
											{
												wallSlideCollision = highestSideColliders[1];
											}
											else
											{
												wallSlideCollision = highestSideColliders[0];
											}
										}
									}
								}
							}
						}
					}
					// A platform touched within skin distance acts on the character; a rope does
					// not push the character out.
					if (adjustment.distance <= (sides[z].distance + movement.skinSize) && adjustment.collider.CompareTag("Platform"))
					{
						Platform platform = GetPlatform(adjustment.collider);
						if (platform != null)
						{
							if (platform is FastPushingPlatform || State != CharacterState.FLYING_BALLOON)
							{
								platform.DoAction(sides[z], this);
								if (platform is Rope)
								{
									ignoreAdjusment = true;
								}
							}
						}
					}
					// Holding push/pull near a Draggable grips it and works out the grip offset
					// from the object's near face, the ray reach and m_PushPullOffset. Releasing
					// elsewhere lets go.
					if (State != CharacterState.FLYING_BALLOON && adjustment.distance <= (sides[z].distance + m_PushPull.m_PushPullSkinSize))
					{
						if (m_PushPull.m_PushPullEnabled && !m_Stunned && characterInput is SimpleCharacterInput && ((SimpleCharacterInput)characterInput).m_PushPull)
						{
							if (m_PushPullObject == null && adjustment.collider.CompareTag("Draggable"))
							{
								m_PushPullObject = adjustment.collider.GetComponent<Draggable>();
								m_PushPullSetUp = true;
								m_PushPullObjectOffset = m_PushPullObject.transform.position.x - myTransform.position.x;
								if (m_PushPullObjectOffset >= 0)
								{
									m_PushPullDirection = RC_Direction.RIGHT;
									m_PushPullTargetOffsetX =
										m_PushPullObject.collider.ClosestPointOnBounds(myTransform.position).x
										- sides[z].distance - sides[z].offset.x - m_PushPull.m_PushPullOffset - m_PushPullObject.transform.position.x;
								}
								else
								{
									m_PushPullDirection = RC_Direction.LEFT;
									m_PushPullTargetOffsetX =
										m_PushPullObject.collider.ClosestPointOnBounds(myTransform.position).x
										+ sides[z].distance + sides[z].offset.x + m_PushPull.m_PushPullOffset - m_PushPullObject.transform.position.x;
								}
							}
						}
						else if (m_PushPullObject != null && ((SimpleCharacterInput)characterInput).m_PushPullEnd)
						{
							ReleaseDraggableObject();
						}
					}
				}
				// Push-out is penetration along the normal, projected on the character's right;
				// the largest one is kept. Example: reach 0.5, hit at 0.3, normal facing left
				// gives -0.2.
				if (hit && !ignoreAdjusment && adjustment.distance <= sides[z].distance)
				{
					lastNormal = adjustment.normal;
					float distance = Vector3.Dot(adjustment.normal * (sides[z].distance - adjustment.distance), myTransform.right);
					if (Mathf.Abs(distance) > Mathf.Abs(totalAdjustment))
					{
						totalAdjustment = distance;
					}
				}
			}
		}

		// A grab needs exactly one highest side ray hitting, while facing that side.
		if (state != CharacterState.STUNNED && state != CharacterState.FLYING_BALLOON && ledgeHanging.canLedgeHang && highestSideCollidersHit == 1)
		{
			bool canHang = false;
			if (ledgeHangDirection == RC_Direction.LEFT && CurrentDirection == -1 ||
				ledgeHangDirection == RC_Direction.RIGHT && CurrentDirection == 1)
			{
				// A hit higher up means the wall continues above, so there is no ledge to grab.
				if (highestSideCollider.IsColliding(BackgroundLayerMask, ledgeHanging.edgeDetectionOffset.x + ledgeHanging.autoGrabDistance,
					ledgeHanging.edgeDetectionOffset.y))
				{
					canHang = true;
				}

				if (!canHang)
				{
					bool hitGraspPoint = false;
					// Hanging.
					RaycastHit endPoint = highestSideCollider.GetCollision(BackgroundLayerMask,
						ledgeHanging.edgeDetectionOffset.x + ledgeHanging.autoGrabDistance, 
                        ledgeHanging.graspPoint - ledgeHanging.graspLeeway);

					RaycastHit hitInfo;
					float yHit = 0;
					float yForSurface = 0;
					float yV2Hit = 0;
					// A downward ray just past the wall finds the ledge surface near the grasp
					// height.
					if (Physics.Raycast(myTransform.position +
						myTransform.rotation * new Vector3((highestSideCollider.offset.x + highestSideCollider.distance + ledgeHanging.autoGrabDistance) * CurrentDirection,
						highestSideCollider.offset.y + ledgeHanging.graspPoint + ledgeHanging.graspLeeway, 0),
						-myTransform.up, out hitInfo, 2 * ledgeHanging.graspLeeway, BackgroundLayerMask))
					{
						yHit = myTransform.InverseTransformPoint(hitInfo.point).y;
						yForSurface = myTransform.InverseTransformDirection(hitInfo.point - myTransform.position).y;
						// A second ray further in and higher finds where the climb will end; an
						// enemy there is ignored.
						if (Physics.Raycast(myTransform.position +
							myTransform.rotation * new Vector3((highestSideCollider.offset.x + highestSideCollider.distance + ledgeHanging.autoGrabDistance + (ledgeHanging.climbOffset.x - ledgeHanging.hangOffset.x)) * CurrentDirection,
							highestSideCollider.offset.y + ledgeHanging.graspPoint + ledgeHanging.graspLeeway + 1.0f, 0),
							-myTransform.up, out hitInfo, 
                            2 * ledgeHanging.graspLeeway + 1.0f, BackgroundLayerMask))
						{
                            if (!hitInfo.collider.CompareTag("Enemy"))
                            {
							    yV2Hit = myTransform.InverseTransformDirection(hitInfo.point - myTransform.position).y;
                            }
                            else
                            {
                                yV2Hit = yForSurface; 
                            }
						}
						else
						{
							yV2Hit = yForSurface;
						}
					}

					// The surface must lie inside the grasp band. Example: ray offset 0.8, grasp
					// 0.2, leeway 0.1 gives a band of 0.9 to 1.1 in local Y.
					if (yForSurface < highestSideCollider.offset.y + ledgeHanging.graspPoint + ledgeHanging.graspLeeway &&
						yForSurface > highestSideCollider.offset.y + ledgeHanging.graspPoint - ledgeHanging.graspLeeway)
					{

						hitGraspPoint = true;
					}

					if (hitGraspPoint)
					{
						// A grab uses up both jumps and starts the transition.
						isLedgeHanging = true;
						jumpCount = 2;
						ledgeHangState = LedgeHangingState.TRANSITION;
						ledgeHangTimer = 0;
						ledgeHangOriginalPosition = myTransform.position;
						Vector3 hitPointInLocal = myTransform.InverseTransformPoint(endPoint.point);
						Vector3 hitFromLocalToWorld = myTransform.TransformPoint(new Vector3(hitPointInLocal.x, yHit, 0));
						// The goal is the ledge corner plus the hang offset, rotated with the
						// character.
						ledgeHangGoalPosition = hitFromLocalToWorld + myTransform.rotation * ledgeHanging.hangOffset;

						// If the surface further in is higher, the climb end is raised by the
						// difference.
						float climbOffsetY = yV2Hit - yForSurface;
						m_LedgeClimbingTopOffset = ledgeHangGoalPosition;
						if (climbOffsetY > 0)
						{
							m_LedgeClimbingTopOffset += myTransform.up * climbOffsetY;
						}
						Platform platform = GetPlatform(colliderToGrab);
						if (platform != null)
						{
							m_PlatformLedgeHangingOn = platform;
						}
						m_LedgeHangingTransform = colliderToGrab.transform;
						// Both points are stored relative to the grabbed object so they follow it.
						m_LedgeHangingOffset = m_LedgeHangingTransform.InverseTransformPoint(ledgeHangGoalPosition);
						m_LedgeClimbingTopOffset = m_LedgeHangingTransform.InverseTransformPoint(m_LedgeClimbingTopOffset);
						// A ledge on a platform parents the character to it unless it is flying; a
						// refused parent ends any ladder link.
						if (State != CharacterState.FLYING_BALLOON)
						{
							if (platform != null)
							{
								Transform parenting = platform.ParentOnStand(this);
								if (parenting != null)
								{
									myParent = platform;
								}
								else if (myParent is Ladder)
								{
									Unparent();
								}
							}
						}
					}
				}
			}
		}

		// Wall holding needs a slide candidate while not rising.
		if (wallSlideCollidersHit > 0 && velocity.y <= 0)
		{
			isWallHolding = true;
			bool isSideFree = true;
			// Sliding also needs the wall to continue higher up and input into it; the skill event
			// is sent only on entry, and landing footsteps play when coming from the air.
			if (wallSlideCollision.IsColliding(BackgroundLayerMask, wall.edgeDetectionOffset.x, wall.edgeDetectionOffset.y))
			{
				isSideFree = false;
			}
			if (State != CharacterState.FLYING_BALLOON && !isSideFree && wall.canWallSlide)
			{
				if ((wallSlideDirection == RC_Direction.RIGHT && characterInput.X > 0) ||
					(wallSlideDirection == RC_Direction.LEFT && characterInput.X < 0))
				{
					isWallSliding = true;
					if (State != CharacterState.WALL_SLIDING)
					{
						m_SkillEvent.m_Type = GameEventType.e_PlayerWallSlide;
						m_SkillEventData.m_IsSkillActivated = true;
						SendSkillEvent();
					}
					ForceSetCharacterState(CharacterState.WALL_SLIDING);
					if (State == CharacterState.AIRBORNE || State == CharacterState.AIRBORNE_CROUCH
						|| State == CharacterState.DOUBLE_JUMPING || State == CharacterState.FALLING
						|| State == CharacterState.JUMPING)
					{
						PlayOneShotSound(m_ParticlesSounds.landingFootsteps);
					}
				}
			}
		}
		// Leaving the wall slide sends the end event once.
		if (!isWallSliding && State == CharacterState.WALL_SLIDING)
		{
			m_SkillEvent.m_Type = GameEventType.e_PlayerWallSlide;
			m_SkillEventData.m_IsSkillActivated = false;
			SendSkillEvent();
		}

		// A stationary Draggable-tagged object, or a grounded slope slide, ignores push-out.
		if (((CompareTag("Draggable") && velocity.x == 0) || (State == CharacterState.SLOPE_SLIDING) && grounded))
		{
			totalAdjustment = 0;
		}

		// The push-out is at least the reverse of this frame's motion. Example: push-out 0.2,
		// velocity -3 at 0.02 s gives max(0.06, 0.2) = 0.2. It also arms the wall jump away from
		// the wall and stands up from a crouch.
		if (Mathf.Abs(totalAdjustment) > movement.skinSize)
		{
			float negate = 0.0f;
			if (totalAdjustment > 0)
			{
				negate = Mathf.Max(velocity.x * frameTime * -1, totalAdjustment);
				wallJumpDirection = RC_Direction.LEFT;
			}
			else
			{
				negate = Mathf.Min(velocity.x * frameTime * -1, totalAdjustment);
				wallJumpDirection = RC_Direction.RIGHT;
			}
			myTransform.position += negate * myTransform.right;

			wallJumpTimer = wall.wallJumpTime;
			hasPressedJumpForWallJump = false;
			hasPressedDirectionForWallJump = false;
			StopCrouch();
		}
		// Velocity into the wall is zeroed.
		if (totalAdjustment > 0 && velocity.x < 0 || totalAdjustment < 0 && velocity.x > 0)
		{
			velocity.x = 0;
		}

		// The grounded state is chosen from speed and input; flight, stun and dragging skip this.
		if (!m_Stunned && State != CharacterState.FLYING_BALLOON && m_PushPullObject == null)
		{
			if (State != CharacterState.SLOPE_SLIDING || characterInput.Y >= 0)
			{
				if (grounded)
				{
					if (State != CharacterState.SLOPE_SLIDING)
					{
						// Above walking speed with input in the same direction, the character runs
						// and big smoke trails behind.
						if (characterInput != null && 
						    ((velocity.x > m_ActualWalkSpeed && characterInput.X > 0.1f) ||
						 (velocity.x < m_ActualWalkSpeed * -1 && characterInput.X < -0.1f)))
						{
							State = CharacterState.RUNNING;
							if (smokeBig)
							{
								Vector3 localPosition = smokeBig.transform.localPosition;
								if (CurrentDirection > 0)
								{
									localPosition.x = -Mathf.Abs(smokeBig.transform.localPosition.x);
								}
								else
								{
									localPosition.x = Mathf.Abs(smokeBig.transform.localPosition.x);
								}
								smokeBig.transform.localPosition = localPosition;
								smokeBig.emit = true;
							}
						}
						else if (characterInput != null && 
						    ((velocity.x > maxSpeedForIdle && characterInput.X > 0.1f) ||
						 (velocity.x < -1 * maxSpeedForIdle && characterInput.X < -0.1f)))
						{
							// Slower movement with input walks. Only the normal walk spawns small
							// smoke, once, behind the character.
							State = m_Invincible ? CharacterState.WALKING_INVINCIBLE : CharacterState.WALKING;
							if (smokeBig)
							{
								if (State == CharacterState.WALKING)
								{
									smokeBig.emit = false;
								}
								else
								{
									smokeBig.emit = true;
								}
							}

							if (!instantiateSmoke && m_Smoke.smallSmoke && State == CharacterState.WALKING)
							{
								instantiatedSmoke = ObjectPool.Instance.Instantiate(m_Smoke.smallSmoke, m_Smoke.smallSmokeTransform.position, Quaternion.identity);
								instantiatedSmoke.parent = myTransform;
								Vector3 localVector = m_Smoke.smallSmokeTransform.localPosition;
								if (characterInput.X > 0)
								{
									localVector.x = -Mathf.Abs(m_Smoke.smallSmokeTransform.localPosition.x);
								}
								else
								{
									localVector.x = Mathf.Abs(m_Smoke.smallSmokeTransform.localPosition.x);
								}
								m_Smoke.smallSmokeTransform.localPosition = localVector;
								instantiatedSmoke.position = m_Smoke.smallSmokeTransform.position;
								instantiateSmoke = true;
							}
						}
						else if (Mathf.Abs(velocity.x) > maxSpeedForIdle)
						{
							// Moving without input, the character slides.
							State = CharacterState.SLIDING;
						}
						else
						{
							// Stopping against a wall plays a bump and sets WallCollision.
							if (m_HasHitSides && (State == CharacterState.WALKING || State == CharacterState.RUNNING) &&
								!m_SideCollider.CompareTag("NoWallCollision") && !m_SideCollider.CompareTag("Enemy"))
							{
								PlayOneShotSound(m_ParticlesSounds.headbumpSound);
								WallCollision = true;
							}
							else
							{
								WallCollision = false;
							}
							State = CharacterState.IDLE;
							if (smokeBig)
							{
								smokeBig.emit = false;
							}
							instantiateSmoke = false;
							if (instantiatedSmoke)
							{
								instantiatedSmoke.gameObject.SetActive(false);
							}
						}
					}
					else
					{
						State = CharacterState.SLIDING;
					}
				}
			}
		}

		// Ends any one-frame SetDrag override.
		currentDrag = movement.drag;
	}

    /*
	 * Calculate which foot hit the ground and if using slopes adjust gameObject to stick to the platform below.
	 */
    protected void MoveInYDirection(bool grounded)
    {
        // Fixed for this pass, so each slope sample and climb decision works from the same values.
        float ledgeOffsetX = 0;
        float totalAngle = 0;
        // -1 means no slope sample yet, 0 one sample, more than 0 the number of angles summed.
        int totalAngles = -1;
        bool applyGravity = false;
        bool slideDown = false;
        m_HasHitHead = false;
        groundedFeet = 0;
        int climbableObjectsDetected = 0;
        isClimbingUpOrDown = false;
        // Vertical input for climbing and sliding down, zeroed while dancing, pushed or stunned.
        float input = characterInput != null ? characterInput.Y : 0;

        // If in a state where vertical movement is forbidden.
        if (m_DanceTimer > 0 || m_MustDance || IsPushed)
        {
            input = 0;
        }
        if (stunTimer > 0)
        {
            input = 0;
        }

        // Terminal velocity is negative; an air crouch scales it. Example: -20 × 0.5 caps the fall
        // at -10.
        float terminalVelocityModifier = State == CharacterState.AIRBORNE_CROUCH ?
            movement.m_AirbourneCrouchTerminalVelocityModifier : 1;

        if (velocity.y < movement.terminalVelocity * terminalVelocityModifier)
        {
            velocity.y = movement.terminalVelocity * terminalVelocityModifier;
        }

        if (isClimbingUpOrDown)
        {
            velocity.y = climbing.speed * GetInputVector().y;
            myTransform.position = myTransform.position + velocity.y * frameTime * Vector3.up;
        }

        // Vertical motion is applied first, then swept to catch anything crossed, unless the
        // parent takes over Y.
        if (myParent == null || !myParent.overrideY)
        {
            if (Mathf.Abs(velocity.y) > movement.skinSize)
            {
                float amount = velocity.y * RealFrameTime;
                Vector3 up = Vector3.up;
                if (m_AlteredGravity)
                {
                    up = myTransform.up;
                }
                myTransform.position = myTransform.position + amount * up;

                // Interact with objects blocking him.
                if (onRotatingPlatform || m_AlteredGravity)
                {
                    up = myTransform.up;
                }
                RaycastHit hit;
                // The downward sweep includes pass-through platforms unless falling through them.
                if (amount < 0 && Physics.Raycast(myTransform.position + Mathf.Abs(amount) * up, -up, out hit, Mathf.Abs(amount), BackgroundLayerMask | ((fallThroughTimer <= 0) ? (1 << passThroughLayer) : 0)))
                {
                    // Do not interact with triggers.
                    if (!hit.collider.CompareTag(m_Tag))
                    {
                        if (!hit.collider.CompareTag("Enemy"))
                        {
                            // Snaps to the floor at foot reach and stops the fall; an enemy gets a
                            // hit from above instead.
                            myTransform.position = hit.point + up * feetColliders[0].distance;
                            velocity.y = 0;
                        }
                        else if (CompareTag("Player") && CheckForLineOfSight(myTransform.position, hit.collider.transform.position, "Enemy"))
                        {
                            m_CollidersObjectsManager.GetColliderComponent<EnemyBounceAndFall>(hit.collider).CollidesFromAbove(this, m_HitBox);
                        }
                    }
                }
                else if (amount > 0 && Physics.Raycast(myTransform.position - Mathf.Abs(amount) * up, up, out hit, Mathf.Abs(amount), BackgroundLayerMask)
                    && !hit.collider.CompareTag(m_Tag))
                {
                    if (!hit.collider.CompareTag("Enemy"))
                    {
                        // Snaps below the ceiling at head reach and stops the rise; an enemy gets
                        // a hit from below instead.
                        myTransform.position = hit.point - up * (headColliders[0].distance + headColliders[0].offset.y);
                        velocity.y = 0;
                    }
                    else if (CompareTag("Player") && CheckForLineOfSight(myTransform.position, hit.collider.transform.position, "Enemy"))
                    {
                        m_CollidersObjectsManager.GetColliderComponent<EnemyBounceAndFall>(hit.collider).CollidesFromBelow(this, m_HitBox);
                    }
                }
            }
        }

        // Can the player fall or not?
        m_IsGrounded = IsGrounded(groundedLookAhead);
        // Grounding is tested again after the move for the rest of this pass and LateUpdate.
        m_IsGroundedExcludeClimbables = IsGrounded(groundedLookAhead, false);

        // slideDown is still false here, so gravity always applies and applies again while rising,
        // which slows the ascent twice as fast as the fall speeds up.
        if (!slideDown)
        {
            ApplyGravity();
        }
        if (velocity.y > 0)
        {
            ApplyGravity();
        }
        // The fall-through timer runs down, so pass-through platforms are solid again afterwards.
        if (fallThroughTimer > 0)
        {
            fallThroughTimer -= frameTime;
        }

        bool disableAutoClimbUp = false;
        m_HasHitFeet = false;
        // The foot pass is skipped while dropping from a ledge; any dragged object is let go
        // instead.
        if (ledgeDropTimer <= 0)
        {
            // For events out of this function.
            float feetTotalAdjustment = 0;
            // Foot pass results: the correction to apply and the object stood on.
            GameObject objectStoodOn = null;

            float lowestOutsideDistance = -1;
            float lowestOutsideOffX = 0;
            bool previouslyParented = false;

            // The platform's upward motion is taken off each foot's penetration.
            float platformTranslationDotUp = Vector3.Dot(m_PlatformTranslation, myTransform.up);
            foreach (RaycastCollider foot in feetColliders)
            {
                // Is the player grounded.
                RaycastHit hitInfo = new RaycastHit();
                RaycastHit hitInfoClimbable= new RaycastHit();
                RaycastHit tempHitInfo = new RaycastHit();
                float distance = float.MaxValue;
                float climableDistance = float.MaxValue;
                float lookAhead = slopes.slopeLookAhead;

                // Pass-through counts when not rising, and climbables when climbing is allowed,
                // both only outside a fall-through.
                int layerMask = BackgroundLayerMask
                    | ((velocity.y <= 0 && fallThroughTimer <= 0) ? (1 << passThroughLayer) : 0)
                    | ((climbing.allowClimbing && fallThroughTimer <= 0) ? (1 << climableLayer) : 0);

				if (CompareTag("Player"))
				{
					// Check for climbable and non climbable platform.
					RaycastHit[] raycastResults = foot.GetAllCollision(layerMask,
						lookAhead, -m_PlatformTranslation);
					// The player keeps the nearest climbable hit and the nearest solid hit
					// separately.
					foreach (RaycastHit hit in raycastResults)
					{
						float hitDistance = hit.distance;
						if (hit.collider != null && hit.collider.gameObject.layer == climableLayer)
						{
							if (hitDistance < climableDistance)
							{
								hitInfoClimbable = hit;
								climableDistance = hitDistance;
							}
						}
						else
						{
							if (hitDistance < distance)
							{
								hitInfo = hit;
								distance = hitDistance;
							}
						}
					}

					// A nearer climbable wins; a solid floor within reach beneath it is kept to
					// stop a climb down.
					if (hitInfoClimbable.collider != null && hitInfo.collider != null && climableDistance < distance)
					{

						if (hitInfo.distance <= foot.distance && hitInfo.collider.gameObject.layer != climableLayer)
						{
							tempHitInfo = hitInfo;
							m_HasHitFeet = true;
						}
						hitInfo = hitInfoClimbable;
					}
					if (hitInfoClimbable.collider != null && hitInfo.collider == null)
					{
						hitInfo = hitInfoClimbable;
					}
				}
				else
				{
					// Non-players use one nearest hit.
					hitInfo = foot.GetCollision(layerMask, lookAhead, -m_PlatformTranslation);
				}

                // Adjustment and gravity handling.
                float footAdjustment = foot.distance - hitInfo.distance - platformTranslationDotUp;
                // Penetration never goes below zero. Example: reach 0.5, hit 0.4, platform up 0.02
                // gives 0.08.
                if (footAdjustment < 0)
                {
                    footAdjustment = 0;
                }
                float current = Vector3.Dot(hitInfo.normal * footAdjustment, myTransform.up);

                if (hitInfo.collider != null)
                {
                    // Interact with objects collided.
                    if (CompareTag("Player"))
                    {
                        // Falling onto an enemy damages it, and an enemy turned off by it, or
                        // touched while invulnerable, does not lift the character.
                        if (hitInfo.collider.CompareTag("Enemy") && velocity.y < 0)
                        {
                            if (!m_Health.IsInvulnerable || m_Invincible)
                            {
                                if (CheckForLineOfSight(myTransform.position, hitInfo.collider.transform.position, "Enemy"))
                                {
                                    m_CollidersObjectsManager.GetColliderComponent<EnemyBounceAndFall>(hitInfo.collider).CollidesFromAbove(this, m_HitBox);
                                    if (!hitInfo.collider.enabled)
                                    {
                                        disableAutoClimbUp = true;
                                    }
                                }
                            }
                            else
                            {
                                disableAutoClimbUp = true;
                            }
                        }
                    }
                    else if (CompareTag("Enemy") && hitInfo.collider.CompareTag("Player"))
                    {
                        if (CheckForLineOfSight(myTransform.position, hitInfo.collider.transform.position, "Player"))
                        {
                            HitBox hitBox = m_CollidersObjectsManager.GetColliderComponent<HitBox>(hitInfo.collider);
                            if (hitBox.Hero is RaycastCharacterController && ((RaycastCharacterController)hitBox.Hero).isLedgeHanging)
                            {
                                (this as EnemyBounceAndFallOld).CollidesFromBelow(((RaycastCharacterController)hitBox.Hero), hitBox);
                            }
                        }
                        disableAutoClimbUp = true;
                    }

                    // Any ground hit ends slippery, bouncing, sliding-platform and slope-jump
                    // effects and restores the jump settings.
                    if (jumpingOutOfSlipperyPlatform)
                    {
                        jumpingOutOfSlipperyPlatform = false;
                        jump.drag = jumpDragBuffer;
                        jumpDragBuffer = 0;
                        landOnSlipperyPlatform = false;
                    }
                    if (jumpingOutOfBouncingPlatform)
                    {
                        jump.canDoubleJump = canDoubleJumpBuffer;
                        jumpingOutOfBouncingPlatform = false;
                    }
                    if (m_JumpingOffSlidingPlatform)
                    {
                        m_JumpingOffSlidingPlatform = false;
                    }
                    if (m_IsJumpingFromSlopeSliding)
                    {
                        m_IsJumpingFromSlopeSliding = false;
                    }

                    jump.canDoubleJump = canDoubleJumpBuffer;

                    // Platform interaction.
                    Platform platformCollided = GetPlatform(hitInfo.collider);
                    // The object stood on is recorded for platforming events and squash checks.
                    m_CurrentObjectStoodOn = hitInfo.collider.gameObject;
                    if (platformCollided != null)
                    {
                        if (platformCollided is FastPushingPlatform || State != CharacterState.FLYING_BALLOON)
                        {
                            // Fast pushing platforms and ropes do not lift the character; any
                            // platform acts on it, ropes can start a climb, and a platform that
                            // parents becomes myParent.
                            if (platformCollided is FastPushingPlatform || platformCollided is Rope)
                            {
                                disableAutoClimbUp = true;
                                m_HasHitFeet = false;
                            }
                            platformCollided.DoAction(foot, this);
                            if (platformCollided is Rope && climbing.autoStickRope && jumpButtonTimer <= 0)
                            {
                                startedClimbing = true;
                            }
                            // Parenting.
                            Transform parenting = platformCollided.ParentOnStand(this);
                            if (parenting != null)
                            {
                                previouslyParented = true;
                                myParent = platformCollided;
                                objectStoodOn = hitInfo.collider.gameObject;
                            }
                            // A top step counts as ground, and the climbable behind it is taken as
                            // the object stood on.
                            if (platformCollided is TopStepPlatform)
                            {
                                m_HasHitFeet = true;
                                feetTotalAdjustment = current;
                                // Standing on a top step reads the climbable hit's object. If this
                                // foot found no climbable, the platform's own object is used.
                                objectStoodOn = hitInfoClimbable.collider != null ? hitInfoClimbable.collider.gameObject : hitInfo.collider.gameObject;
                            }
                        }
                        else
                        {
                            // Non-platform ground ends parenting unless this frame parented or the
                            // parent is a rope.
                            if (!previouslyParented && myParent != null && !(myParent is Rope))
                            {
                                Unparent();
                            }
                        }
                    }
                    else
                    {
                        if (!previouslyParented && myParent != null && !(myParent is Rope))
                        {
                            Unparent();
                        }
                    }

                    // Spikes underfoot damage the player unless invulnerable.
                    if (CompareTag("Player") && hitInfo.collider.gameObject.CompareTag("Spikes") && !m_Health.IsInvulnerable)
                    {
                        m_Health.Damage(m_CollidersObjectsManager.GetColliderComponent<DamageAmount>(hitInfo.collider).m_DamageAmount, CurrentDirection);
                    }

                    // If properly grounded.
                    if (hitInfoClimbable.collider == null && isStable)
                    {
                        // Landing effects on stable solid ground; footsteps only when falling onto
                        // non-hazard, non-killbox ground.
                        bool playLandingFootstepsSound = velocity.y < 0 &&
                            !hitInfo.collider.gameObject.CompareTag("Spikes") &&
                             !hitInfo.collider.gameObject.CompareTag("Enemy") &&
                             (!hitInfo.collider.CompareTag("Platform") || m_CollidersObjectsManager.GetColliderComponent<KillBox>(hitInfo.collider) == null);

                        PlayLandingEffects(playLandingFootstepsSound);
                    }

                    // Climbable interactions.
                    if (climbing.allowClimbing && hitInfoClimbable.collider != null &&
                        hitInfoClimbable.distance <= foot.distance && jumpButtonTimer <= 0 && m_PushPullObject == null)
                    {
                        // A climbable within reach counts toward the number of feet needed to
                        // climb.
                        climbableObjectsDetected++;
                        if (!(myParent is TopStepPlatform))
                        {
                            // Climbing starts when already climbing, when auto-stick reaches a
                            // ladder or a rope not in use, or when there is input.
                            if (startedClimbing
                            || ((climbing.autoStickLadder || m_AutoStickLadderTemporary)
                            && m_CollidersObjectsManager.GetColliderComponent<Ladder>(hitInfoClimbable.collider) != null)
                            || (climbing.autoStickRope && m_CollidersObjectsManager.GetColliderComponent<Rope>(hitInfoClimbable.collider)
                                && tempHitInfo.collider == null && (dismounting == null || (myParent != null && (!(myParent is Ladder) || dismounting != ((Ladder)myParent).control))))
                            || input != 0)
                            {
                                // Once enough feet touch, or at a ladder's forbidden end, climbing
                                // takes over vertical motion.
                                if (forbiddenDirectionOnLadder != 0 || climbableObjectsDetected >= climbing.collidersRequired)
                                {
                                    m_AutoStickLadderTemporary = false;
                                    startedClimbing = true;
                                    applyGravity = true;
                                    m_HasHitFeet = true;
                                    dismounting = null;

                                    if (myParent == null || !myParent.overrideY)
                                    {
                                        // Climbing upwards.
                                        if (input > 0)
                                        {
                                            // Climbing up moves at climb speed, but never more
                                            // than the foot penetration.
                                            feetTotalAdjustment = climbing.speed * GetInputVector().y * frameTime;
                                            if (feetTotalAdjustment > current)
                                            {
                                                feetTotalAdjustment = current;
                                            }
                                            isClimbingUpOrDown = true;
                                        }
                                        // Climbing downwards.
                                        else if (!slideDown && input < 0)
                                        {
                                            // Climbing down moves at climb speed until the solid
                                            // floor under the ladder stops it and ends the climb.
                                            feetTotalAdjustment = climbing.speed * frameTime * GetInputVector().y;
                                            isClimbingUpOrDown = true;
                                            if (tempHitInfo.collider != null)
                                            {
                                                float adjustmentLooking = (tempHitInfo.normal * (foot.distance - tempHitInfo.distance)).y;
                                                if (feetTotalAdjustment < adjustmentLooking)
                                                {
                                                    feetTotalAdjustment = adjustmentLooking;
                                                    isClimbingUpOrDown = false;
                                                    startedClimbing = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Slope handling (!climbing).
                    else if (State != CharacterState.FLYING_BALLOON && slopes.allowSlopes && hitInfo.collider.gameObject.layer != climableLayer)
                    {
                        // The first foot gives an angle from its normal; each later foot replaces
                        // it with angles between hit points. Example: feet at x -0.3 and 0.3 with
                        // hits 0.5 and 0.4 give atan(0.1/0.6) ≈ 9.46°.
                        if (lowestOutsideDistance < 0)
                        {
                            lowestOutsideDistance = hitInfo.distance;
                            lowestOutsideOffX = foot.offset.x;
                            if (totalAngles == -1)
                            {
                                totalAngles = 0;
                                totalAngle = Vector3.Angle(hitInfo.normal, myTransform.up);
                                if (Vector3.Dot(hitInfo.normal, myTransform.right) > 0)
                                {
                                    totalAngle *= -1;
                                }
                                ledgeOffsetX = lowestOutsideOffX;
                            }
                        }
                        else
                        {
                            if (totalAngles == 0)
                            {
                                totalAngle = 0;
                                ledgeOffsetX = 0;
                            }
                            totalAngle += (Mathf.Atan((lowestOutsideDistance - hitInfo.distance) /
                                (foot.offset.x - lowestOutsideOffX))) * 180 / Mathf.PI;
                            totalAngles++;
                            lowestOutsideDistance = hitInfo.distance;
                            lowestOutsideOffX = foot.offset.x;
                        }
                    }

                    // Pressing down on solid ground starts a slide down and drops the correction.
                    if (hitInfoClimbable.collider == null && input < 0 && hitInfo.distance <= foot.distance)
                    {
                        slideDown = true;
                        feetTotalAdjustment = 0;
                    }
                    // The deepest foot penetration wins and grounds the character, ending any
                    // climb.
                    if (current > feetTotalAdjustment && hitInfoClimbable.collider == null)
                    {
                        slideDown = true;
                        isClimbingUpOrDown = false;
                        applyGravity = false;
                        startedClimbing = false;
                        m_HasHitFeet = true;
                        feetTotalAdjustment = current;
                        objectStoodOn = hitInfo.collider.gameObject;
                    }
                    // Only solid feet count as grounded feet.
                    if (m_HasHitFeet && (hitInfoClimbable.collider == null))
                    {
                        groundedFeet++;
                    }
                }
				// Can kill the player.
				else if (CompareTag("Player")
					&& !m_Stunned
					&& velocity.y < 0)
				{
					// With no foot hit, two probes either side still let a falling player land on
					// an enemy.
					RaycastHit enemyTest;
					bool hasCheckedEnemy = false;
					if (Physics.Raycast(myTransform.position + myTransform.right * m_EnemyCheckDistance,
										-myTransform.up, out enemyTest, feetColliders[0].offset.y + feetColliders[0].distance, BackgroundLayerMask)
						&& enemyTest.collider.CompareTag("Enemy")
						&& CheckForLineOfSight(myTransform.position, enemyTest.collider.transform.position, "Enemy"))
					{
						hasCheckedEnemy = true;
						m_CollidersObjectsManager.GetColliderComponent<EnemyBounceAndFall>(enemyTest.collider).CollidesFromAbove(this, m_HitBox);
						if (!enemyTest.collider.enabled)
						{
							disableAutoClimbUp = true;
						}
					}
					if (Physics.Raycast(myTransform.position - myTransform.right * m_EnemyCheckDistance,
										-myTransform.up, out enemyTest, feetColliders[0].offset.y + feetColliders[0].distance, BackgroundLayerMask)
						&& enemyTest.collider.CompareTag("Enemy")
						&& CheckForLineOfSight(myTransform.position, enemyTest.collider.transform.position, "Enemy"))
					{
						hasCheckedEnemy = true;
						m_CollidersObjectsManager.GetColliderComponent<EnemyBounceAndFall>(enemyTest.collider).CollidesFromAbove(this, m_HitBox);
						if (!enemyTest.collider.enabled)
						{
							disableAutoClimbUp = true;
						}
					}
					if (hasCheckedEnemy)
					{
						PlayLandingEffects(false);
					}
				}
            }

            // Exit climbing if not enough colliders are found.
            if (startedClimbing && climbableObjectsDetected < climbing.collidersRequired)
            {
                // Climbing ends when too few feet touch climbables.
                startedClimbing = false;
            }

            // Interacting with stuff.
            if (m_HasHitFeet)
            {
                // A foot hit clears the dismount and applies the correction.
                dismounting = null;
                if (myParent == null || !myParent.overrideY)
                {
                    // At a ladder top, down on the step with feet free starts the climb down, up
                    // off the step climbs up at the ledge height, and otherwise the character
                    // rises normally.
                    if (myParent is LadderCollider && ((LadderCollider)myParent).control.ShouldPlayLedgeClimb(this))
                    {
                        if (characterInput.Y < 0 && myParent is TopStepPlatform && climbableObjectsDetected >= climbing.collidersRequired - 1 && groundedFeet == 0)
                        {
                            isLadderTopClimbing = true;
                            State = CharacterState.CLIMB_TOP_OF_LADDER_DOWN;
                            ladderTopClimbState = LadderTopState.CLIMBING_DOWN;
                        }
                        else if (characterInput.Y > 0 && !(myParent is TopStepPlatform))
                        {
                            isLadderTopClimbing = true;
                            ladderTopClimbState = LadderTopState.CLIMBING_UP;
                            myTransform.position = new Vector3(myTransform.position.x, ((LadderCollider)myParent).LedgeClimbHeight, myTransform.position.z);
                        }
                        else
                        {
                            myTransform.position = myTransform.position + feetTotalAdjustment * Vector3.up;
                        }
                    }
                    else if (!disableAutoClimbUp)
                    {
                        // The correction runs along gravity's up inside a field.
                        Vector3 up = Vector3.up;
                        if (m_AlteredGravity)
                        {
                            up = myTransform.up;
                        }

                        // Do the adjustment while no ledge
                        myTransform.position = myTransform.position + feetTotalAdjustment * up;
                    }
                }
                // Landing stops the fall and counts as grounded for the rest of this pass.
                if (!disableAutoClimbUp && velocity.y < 0)
                {
                    velocity.y = 0;
                    grounded = true;
                }

                // Unparenting.
                if (myParent != null && objectStoodOn != myParent.gameObject)
                {
                    // Standing on something other than the parent ends parenting, except on ropes.
                    if (!(myParent is Rope))
                    {
                        Unparent();
                    }
                }
                fallingTime = 0;
            }
            else
            {
                // Unparenting if not grounded.
                if (myParent != null && !grounded && (!(myParent is Rope) || characterInput.Y != 0))
                {
                    // In the air, parenting ends, except a rope with no vertical input.
                    Unparent();
                    startedClimbing = false;
                }
                // A started fall-through ends early once the first foot is clear of pass-through
                // platforms.
                if (fallThroughTimer > 0 && fallThroughTimer < m_FallThroughTime)
                {
                    if (feetColliders[0].GetCollision(1 << passThroughLayer).collider == null)
                    {
                        fallThroughTimer = 0;
                    }
                }
            }
        }
        else
        {
            ReleaseDraggableObject();
        }

        // Reality check.
        if (previousNumberOfCollidersOnLadder >= climbing.collidersRequired && climbableObjectsDetected < climbing.collidersRequired &&
            myParent is Ladder && State != CharacterState.WALKING && State != CharacterState.RUNNING)
        {
            // Losing the ladder under the character makes it hold at the end and forbids that
            // direction.
            forbiddenDirectionOnLadder = CurrentDirection;
            velocity.x = 0;
            State = CharacterState.HOLDING;
        }
        previousNumberOfCollidersOnLadder = climbableObjectsDetected;

        // In a field that inverts controls, inversion is set when upside down and cleared when
        // upright; outside one, it is only cleared.
        if (characterInput)
        {
            bool fieldInvertsControls = false;
            if (m_GravityField)
            {
                fieldInvertsControls = m_GravityField.m_InvertsControls;
            }
            if (fieldInvertsControls)
            {
                if (!characterInput.m_IsInverted && Vector3.Dot(myTransform.up, Vector3.down) > 0.1f)
                {
                    characterInput.m_IsInverted = true;
                }
                else if (characterInput.m_IsInverted && Vector3.Dot(myTransform.up, Vector3.up) > 0.1f)
                {
                    characterInput.m_IsInverted = false;
                }
            }
            else
            {
                if (characterInput.m_IsInverted && Vector3.Dot(myTransform.up, Vector3.up) > 0.1f)
                {
                    characterInput.m_IsInverted = false;
                }
            }
        }
        // Climbing ends any crouch.
        if (applyGravity)
        {
            StopCrouch();
        }

        // Slope evaluation.
        bool isColliding = false;
        // The ground angle is the tilt plus the averaged foot angle, made relative to gravity.
        // Example: tilt 10, average -4, normal gravity gives 6.
        if (slopes.allowSlopes)
        {
            if (totalAngles > 0)
            {
                actualSlope = ((myTransform.localEulerAngles.z) % 360) + (totalAngle / totalAngles);
            }
            else if (totalAngles == 0)
            {
                actualSlope = ((myTransform.localEulerAngles.z) % 360) + totalAngle;
            }

            float slopeReference = 0;
            Vector3 down = Vector3.down;
            if (m_AlteredGravity)
            {
                down = m_GravityField.GetGravityFieldDirection(myTransform.position);
                down.z = 0;
            }
            // A field's gravity angle is subtracted so slope angles stay relative to it.
            slopeReference = Vector3.Angle(Vector3.down, down);
            if (Vector3.Dot(Vector3.right, down) < 0)
            {
                slopeReference = 360 - slopeReference;
            }
            actualSlope -= slopeReference;
            if (actualSlope < 0)
            {
                actualSlope = 360 + actualSlope;
            }
            

            // Ledge	
            if (CompareTag("Player"))
            {
                // On the ground, the player checks for a ledge drop: a steep angle (80..280), or
                // no wall ahead and no same floor ahead and below within the slope's expected
                // drop.
                if (grounded)
                {
                    bool onLedge = false;
                    // While slope sliding, the probe starts at foot level and reaches one unit
                    // further.
                    float fromFoot = State == CharacterState.SLOPE_SLIDING ? 0 : (feetColliders[0].distance - 0.1f);
                    float ledgeDetectionPlus = State == CharacterState.SLOPE_SLIDING ? 1 : 0;
                    if (actualSlope > 80 && actualSlope < 280)
                    {
                        onLedge = true;
                    }
                    else if (!onRotatingPlatform && totalAngle != 0 && slopes.m_LedgeDistance + ledgeDetectionPlus > 0 &&
                        slopes.m_LedgeDistance * Mathf.Tan(Mathf.Abs(totalAngle * Mathf.Deg2Rad)) + 0.3f > 0)
                    {
                        RaycastHit hit;
                        bool dynamicHit = Physics.Raycast(myTransform.position - myTransform.up * (fromFoot),
                                                     myTransform.right * CurrentDirection, out hit,
                                                     slopes.m_LedgeDistance + ledgeDetectionPlus, BackgroundLayerMask);
                        bool raycast = Physics.Raycast(myTransform.position - myTransform.up * (feetColliders[0].distance - 0.1f) +
                                                              myTransform.right * (CurrentDirection * slopes.m_LedgeDistance + ledgeOffsetX),
                                                              -myTransform.up, out hit,
                                                              slopes.m_LedgeDistance * Mathf.Tan(Mathf.Abs(totalAngle * Mathf.Deg2Rad)) + 0.3f, BackgroundLayerMask);
                        bool rayCastFloor = false;
                        if (raycast)
                        {
                            rayCastFloor = hit.collider.gameObject == m_CurrentObjectStoodOn;
                        }
                        onLedge = (!dynamicHit && (!raycast || !rayCastFloor));
                    }

                    // A ledge drops the slope angle and blocks slope sliding, so the character
                    // stays level at the edge.
                    if (onLedge)
                    {
                        totalAngle = 0;
                        m_CanSlopeSlide = false;

                        isColliding = true;
                        if (totalAngles == 0)
                        {
                            totalAngles = -1;
                        }
                    }
                }
            }
            // End ledge.

            if (totalAngles > 0 && !applyGravity && !(actualSlope > slopes.maxRotation && actualSlope < 360 - slopes.maxRotation)
                && Vector3.Dot(myTransform.up, down) < -0.5f)
            {
                // A walkable slope turns the character toward the averaged angle by rotationSpeed.
                myTransform.Rotate(0, 0, slopes.rotationSpeed * (totalAngle / totalAngles));
            }
            else if (totalAngles == 0)
            {
                myTransform.Rotate(0, 0, slopes.rotationSpeed * totalAngle);
            }
            else
            {
                // In the air, or with no slope, the character turns back upright, faster when
                // upside down.
                bool falling = totalAngles < 0 || !grounded || applyGravity;
                if (!m_AlteredGravity && falling)
                {
                    float upsideDownRotationModifier = 1;
                    if (Vector3.Dot(myTransform.up, Vector3.up) < 0.7f)
                    {
                        upsideDownRotationModifier = slopes.m_UpsideDownRotationModifier;
                    }
                    myTransform.localRotation = Quaternion.RotateTowards(myTransform.localRotation, Quaternion.identity, slopes.rotationSpeed * slopes.m_ReturnToNormalModifier
                        * upsideDownRotationModifier);
                }
            }

            if (grounded || isLedgeHanging)
            {
                // Ground steeper than maxRotation is unstable and pushes the character back down
                // it.
                if (State != CharacterState.SLOPE_SLIDING && (actualSlope > slopes.maxRotation && actualSlope < 360 - slopes.maxRotation))
                {
                    isStable = false;
                    velocity.x = actualSlope <= 180 ? -slopes.m_MaxSlopeReachedBackSpeed : slopes.m_MaxSlopeReachedBackSpeed;
                }
                else
                {
                    isStable = true;
                }

                if (crouch.m_CanSlopeSlide)
                {
                    if (grounded && !onRotatingPlatform && !m_IsJumpingFromSlopeSliding)
                    {
                        if (myParent == null || !(myParent is Rope))
                        {
                            // Slope sliding is allowed on steep non-ledge ground; it continues on
                            // flat ground while still moving; ropes, rotating platforms and slope
                            // jumps block it.
                            if (!isColliding && actualSlope > crouch.m_SlopeSlideMinSlope && actualSlope < 360 - crouch.m_SlopeSlideMinSlope)
                            {
                                // Slide Downwards.
                                m_CanSlopeSlide = true;
                                if (actualSlope <= 180)
                                {
                                    m_SlopeDirection = -1;
                                }
                                else
                                {
                                    // Slide Upwards.
                                    m_SlopeDirection = 1;
                                }
                            }
                            else if (State == CharacterState.SLOPE_SLIDING)
                            {
                                // Do not stop sliding.
                                if (Mathf.Abs(velocity.x) > maxSpeedForIdle)
                                {
                                    m_CanSlopeSlide = true;
                                }
                                // Do not slide.
                                else
                                {
                                    m_CanSlopeSlide = false;
                                }
                                if (!isColliding)
                                {
                                    m_SlopeDirection = 0;
                                }
                            }
                            // Do not slide.
                            else
                            {
                                m_CanSlopeSlide = false;
                            }
                        }
                        // Do not slide.
                        else
                        {
                            m_CanSlopeSlide = false;
                        }
                    }
                    // Do not slide.
                    else
                    {
                        m_CanSlopeSlide = false;
                    }
                }
                // Do not slide.
                else
                {
                    m_CanSlopeSlide = false;
                }
            }
            else
            {
                isStable = true;
                m_SlopeDirection = 0;
            }

            // Inside a field, the character is turned to face away from gravity and velocity is
            // kept in world terms.
            if (m_AlteredGravity)
            {
                Vector3 globalVelocity = myTransform.TransformVector(velocity);
                myTransform.rotation = Quaternion.RotateTowards(myTransform.rotation, Quaternion.LookRotation(Vector3.forward, -m_GravityField.GetGravityFieldDirection(myTransform.position)), slopes.m_AlteredGravityRotationSpeed);
                velocity = myTransform.InverseTransformVector(globalVelocity);
            }
        }

        // Upwards ray casting.
        float highestPointAdjustment = 0;
        // Reused here for the head pass.
        disableAutoClimbUp = false;
        foreach (RaycastCollider head in headColliders)
        {
            RaycastHit hit = head.GetCollision(BackgroundLayerMask);
            // Negative when the head is inside a ceiling.
            float current = (hit.normal * (head.distance - hit.distance)).y;
            if (hit.collider != null && !hit.collider.CompareTag(m_Tag))
            {
                // Interact with colliding objects.
                if (CompareTag("Player"))
                {
                    if (hit.collider.CompareTag("Spikes"))
                    {
                        if (!m_Health.IsInvulnerable)
                        {
                            m_Health.Damage(m_CollidersObjectsManager.GetColliderComponent<DamageAmount>(hit.collider).m_DamageAmount, CurrentDirection);
                        }
                    }
                    else if (hit.collider.CompareTag("Enemy"))
                    {
                        if (!m_Health.IsInvulnerable || m_Invincible)
                        {
                            if (CheckForLineOfSight(myTransform.position, hit.collider.transform.position, "Enemy"))
                            {
                                m_CollidersObjectsManager.GetColliderComponent<EnemyBounceAndFall>(hit.collider).CollidesFromBelow(this, m_HitBox);
                                if (!hit.collider.enabled)
                                {
                                    disableAutoClimbUp = true;
                                }
                            }
                        }
                        else
                        {
                            disableAutoClimbUp = true;
                        }
                    }
                }
                else if (CompareTag("Enemy") && hit.collider.CompareTag("Player"))
                {
                    if (CheckForLineOfSight(myTransform.position, hit.collider.transform.position, "Player"))
                    {
                        HitBox hitBox = m_CollidersObjectsManager.GetColliderComponent<HitBox>(hit.collider);
                        if (hitBox.Hero is RaycastCharacterController && ((RaycastCharacterController)hitBox.Hero).isLedgeHanging)
                        {
                            (this as EnemyBounceAndFallOld).CollidesFromAbove(((RaycastCharacterController)hitBox.Hero), hitBox);
                        }
                    }
                    disableAutoClimbUp = true;
                }

                // Rising into a non-hazard ceiling plays a bump.
                if (velocity.y > movement.skinSize && !disableAutoClimbUp && !hit.collider.CompareTag("Spikes"))
                {
                    //Ceiling hit sound for Player
                    PlayOneShotSound(m_ParticlesSounds.headbumpSound);
                }

                // Any platform hit by the head acts on the character; a rope stops the ceiling
                // correction.
                Platform platformCollided = GetPlatform(hit.collider);
                if (platformCollided != null)
                {
                    if (platformCollided is FastPushingPlatform || State != CharacterState.FLYING_BALLOON)
                    {
                        platformCollided.DoAction(head, this);
                        if (platformCollided is Rope)
                        {
                            disableAutoClimbUp = true;
                        }
                    }
                }

                // The deepest head penetration beyond skin size is kept.
                if (current < -1 * movement.skinSize &&
                    current < highestPointAdjustment)
                {
                    ObjectHitWithHead = hit.collider.gameObject;
                    m_HasHitHead = true;
                    highestPointAdjustment = current;
                }
            }
        }

        if (!CanClimbUp)
        {
            if (input < 0 || velocity.y < 0)
            {
                CanClimbUp = true;
            }
        }
        // A ceiling hit in the air, or on a rope or ladder, pushes the character down, stops its
        // rise and ends the held jump.
        if (m_HasHitHead && !disableAutoClimbUp)
        {
            if (!m_HasHitFeet || (myParent != null && (myParent is Rope || myParent is Ladder)))
            {
                jumpHeldTimer = jump.jumpHeldTime;

                if (!m_AlteredGravity)
                {
                    myTransform.position = myTransform.position + highestPointAdjustment * Vector3.up;
                }
                else
                {
                    myTransform.position = myTransform.position + highestPointAdjustment * myTransform.up;
                }

                // Reset velocity.
                if (velocity.y > 0)
                {
                    velocity.y = 0;
                }
                CanClimbUp = false;
            }
        }

        // Jumping handling and input.
        if (!m_Stunned && jump.m_JumpEnabled && !jumpingOutOfBouncingPlatform && !onBouncingPlatform)
        {
            // Jumps are allowed with no ceiling hit or while climbing, outside flight and
            // dragging.
            if (!m_HasHitHead || applyGravity)
            {
                if (State != CharacterState.FLYING_BALLOON && m_PushPullObject == null)
                {
                    if (characterInput != null && characterInput.jumpButtonDown)
                    {
                        bool hasJumped = false;
                        if (grounded || myParent != null)
                        {
                            // A ground jump needs jumpCount 0 and the cooldown done; a slope slide
                            // turns into a slope jump.
                            if (jumpCount == 0 && jumpButtonTimer <= 0)
                            {
                                // Jump from slope sliding.
                                if (State == CharacterState.SLOPE_SLIDING)
                                {
                                    m_IsJumpingFromSlopeSliding = true;
                                    m_CanSlopeSlide = false;
                                }

                                // A tilted transform marks the jump as off a slope.
                                if ((myTransform.rotation.eulerAngles.z <= 180 && (Mathf.Abs(myTransform.rotation.eulerAngles.z) >= m_SlopeBias))
                                    || (myTransform.rotation.eulerAngles.z > 180 && myTransform.rotation.eulerAngles.z <= 360
                                    && (Mathf.Abs((myTransform.rotation.eulerAngles.z) - 360) >= m_SlopeBias)))
                                {
                                    m_JumpingOffSlope = true;
                                }

                                // On a ladder, a jump needs head room or the forbidden-direction
                                // push; otherwise the character dismounts.
                                if (myParent != null && myParent is Ladder)
                                {
                                    if (jumpOnLadderEnabled || !headColliders[0].IsColliding())
                                    {
                                        velocity.y = jump.jumpVelocity;
                                        forbiddenDirectionOnLadder = 0;
                                        PlayOneShotSound(m_ParticlesSounds.jumpSound);
                                    }
                                    else
                                    {
                                        Dismount((Ladder)myParent);
                                    }
                                }
                                else
                                {
                                    if (myParent != null && myParent is Rope)
                                    {
                                        // A rope jump keeps more height the more upright the
                                        // character is. Example: 60° gives cos 0.5, with flatten
                                        // factor 2 that is 0.25, so jump 10 becomes 2.5.
                                        float cosFactorFallen = Mathf.Abs(Mathf.Cos(Mathf.Deg2Rad * myTransform.rotation.eulerAngles.z));
                                        // To define for each rope
                                        cosFactorFallen = Mathf.Pow(cosFactorFallen, ((Rope)myParent).control.jumpFlattenFactor);
                                        velocity = new Vector2(
                                            (myParent.velocity.x + myParent.velocity.y) * ((Rope)myParent).control.ropeVelocityFactor,
                                            jump.jumpVelocity * cosFactorFallen);
                                        jumpCount = 2;
                                    }
                                    else
                                    {
                                        // Jumping forward against a slope boosts horizontal speed.
                                        // Example: slope 350 is -10; ratio 0.02 gives ×1.2.
                                        if (!onRotatingPlatform && !onSlipperyPlatform && !m_OnSlidingPlatform)
                                        {
                                            velocity.y = jump.jumpVelocity;
                                            float slope = actualSlope;
                                            if (slope > 180)
                                            {
                                                slope -= 360;
                                            }
                                            if (Mathf.Sign(slope) == -Mathf.Sign(CurrentDirection))
                                            {
                                                velocity.x *= 1 + (jump.m_SlopeMomentumRatioInX * Mathf.Abs(slope));
                                            }
                                        }
                                        else if (onRotatingPlatform)
                                        {
                                            velocity.y = jump.jumpVelocity;
                                            onRotatingPlatform = false;
                                        }
                                        else if (onSlipperyPlatform)
                                        {
                                            // A slippery jump reaches jumpHeight. Example: h = 2
                                            // gives sqrt(2 × 2 × 9.81) ≈ 6.26.
                                            velocity.y = Mathf.Sqrt(jumpHeight * 2 * Mathf.Abs(Physics.gravity.y));

                                            jumpingOutOfSlipperyPlatform = true;
                                        }
                                        else if (m_OnSlidingPlatform)
                                        {
                                            velocity.y = jump.jumpVelocity;
                                            m_SpeedOnSlidingPlatform = Velocity.x;
                                            m_OnSlidingPlatform = false;
                                        }
                                        // A normal jump allows one more jump.
                                        jumpCount = 1;
                                    }
                                    Unparent();
                                    startedClimbing = false;
                                    jumpButtonTimer = jump.jumpTimer;
                                    jumpHeldTimer = 0;
                                    StopCrouch();
                                    State = CharacterState.JUMPING;

                                    PlayOneShotSound(m_ParticlesSounds.jumpSound);
                                    ResetBalloonLaunchTimer();

                                    if (m_Smoke.m_JumpSmoke != null)
                                    {
                                        m_InstantiatedJumpSmoke = ObjectPool.Instance.Instantiate(m_Smoke.m_JumpSmoke, m_Smoke.smallSmokeTransform.position, Quaternion.identity);
                                        m_InstantiatedJumpSmoke.parent = myTransform;
                                        m_InstantiatedJumpSmoke.localPosition = m_Smoke.smallSmokeTransform.localPosition;
                                        m_JumpSmokeTimer = m_Smoke.m_JumpSmokeTime;
                                    }
                                }

								SendPlatformingEvent(GameEventType.e_PlayerJumped);
								hasJumped = true;
                            }
                        }
                        // Can jump again in mid air.
                        if (!hasJumped && jumpCount == 1)
                        {
                            // The double jump needs jumpCount 1 and the ability; in a dismountable
                            // field, the queued field is entered.
                            if (jump.canDoubleJump)
                            {
                                Unparent();
                                startedClimbing = false;
                                jumpCount++;
                                velocity.y = jump.doubleJumpVelocity;
                                StopCrouch();
                                State = CharacterState.DOUBLE_JUMPING;
                                PlayOneShotSound(m_ParticlesSounds.doubleJumpSound);
								SendPlatformingEvent(GameEventType.e_PlayerDoubleJumped);
                            }

                            if (m_AlteredGravity && m_GravityField.m_PlayerDismount)
                            {
                                EnterGravityField(m_PotentialGravityField);
                                m_PotentialGravityField = null;
                            }
                        }
                    }
                    // If jump button is held the jump is continuous.
                    else if (characterInput != null && characterInput.jumpButtonHeld && jumpHeldTimer < jump.jumpHeldTime &&
                        jumpCount == 1)
                    {
                        // A held jump adds less each frame. Example: 30 × 0.02 × (0.2 - 0.05) =
                        // 0.09.
                        velocity.y += jump.jumpFrameVelocity * RealFrameTime * (jump.jumpHeldTime - jumpHeldTimer);
                        jumpHeldTimer += RealFrameTime;
                    }
                }
            }
        }
        if (autoJumpEnabled) // Jump off an enemy
        {
            // An auto-jump while flying keeps speed within flying limits; from an air crouch, it
            // bounces off an enemy.
            if (State == CharacterState.FLYING_BALLOON)
            {
                velocity.x = Mathf.Clamp(velocity.x, -movement.m_FlyingSpeed, movement.m_FlyingSpeed);
                velocity.y = Mathf.Clamp(velocity.y, -movement.m_FlyingSpeed, movement.m_FlyingSpeed);
            }
            else if (State == CharacterState.AIRBORNE_CROUCH)
            {
                velocity.y = jump.m_JumpOffEnemyVelocity;
                jumpCount++;
                ForceSetCharacterState(CharacterState.AIRBORNE);
                autoJumpEnabled = false;
            }
        }
        jumpOnLadderEnabled = false;

        // Jump timer
        if (jumpButtonTimer > 0)
        {
            jumpButtonTimer -= frameTime;
        }
		// After the cooldown, jumps reset on solid ground or while climbing.
		if (jumpButtonTimer <= 0)
        {
            // Reset jumper.
			if (m_IsGroundedExcludeClimbables || applyGravity)
            {
                jumpCount = 0;
            }
        }
        // Releasing jump ends the held-jump boost.
        if (characterInput != null && !characterInput.jumpButtonHeld)
        {
            jumpHeldTimer = jump.jumpHeldTime;
        }

        // Wall Jump.
        if (wallJumpTimer > 0)
        {
            wallJumpTimer -= frameTime;
        }
        if (wall.canWallJump)
        {
            // Easy wall jump: jumping while holding a wall jumps away at once.
            if (wall.easyWallJump && characterInput != null && characterInput.jumpButtonDown && isWallHolding)
            {
                Unparent();
                startedClimbing = false;
                velocity.y = jump.jumpVelocity;
                jumpCount = 2;
                wallJumpTimer = 0;
                jumpButtonTimer = jump.jumpTimer;
                jumpHeldTimer = 0;
                StopCrouch();

                State = CharacterState.WALL_JUMPING;
                PlayOneShotSound(m_ParticlesSounds.jumpSound);

                if (wall.wallJumpOnlyInOppositeDirection)
                {
                    oppositeDirectionTimer = wall.oppositeDirectionTime;
                    if (wallJumpDirection == RC_Direction.LEFT)
                    {
                        velocity.x = m_ActualWalkSpeed;
                    }
                    else if (wallJumpDirection == RC_Direction.RIGHT)
                    {
                        velocity.x = -1 * m_ActualWalkSpeed;
                    }
                }
            }
            // Two-step wall jump: a jump press and a press away from the wall, in either order,
            // within the window.
            if (wallJumpTimer > 0)
            {
                if ((hasPressedJumpForWallJump && ((wallJumpDirection == RC_Direction.LEFT && characterInput.X > 0)
                    || (wallJumpDirection == RC_Direction.RIGHT && characterInput.X < 0)))
                    || (hasPressedDirectionForWallJump && characterInput.jumpButtonDown))
                {
                    Unparent();
                    startedClimbing = false;
                    velocity.y = jump.jumpVelocity;
                    jumpCount = 2;
                    wallJumpTimer = 0;
                    jumpButtonTimer = jump.jumpTimer;
                    jumpHeldTimer = 0;
                    StopCrouch();

                    State = CharacterState.WALL_JUMPING;
                    PlayOneShotSound(m_ParticlesSounds.jumpSound);

                    if (wall.wallJumpOnlyInOppositeDirection)
                    {
                        oppositeDirectionTimer = wall.oppositeDirectionTime;
                        if (wallJumpDirection == RC_Direction.LEFT)
                        {
                            velocity.x = m_ActualWalkSpeed;
                        }
                        else if (wallJumpDirection == RC_Direction.RIGHT)
                        {
                            velocity.x = -1 * m_ActualWalkSpeed;
                        }
                    }
                }
                else if (!hasPressedJumpForWallJump && characterInput.jumpButtonDown)
                {
                    hasPressedJumpForWallJump = true;
                }
                else if (!hasPressedDirectionForWallJump)
                {
                    if ((wallJumpDirection == RC_Direction.LEFT && characterInput.X > 0)
                        || (wallJumpDirection == RC_Direction.RIGHT && characterInput.X < 0))
                    {
                        hasPressedDirectionForWallJump = true;
                    }
                }
            }
            else
            {
                hasPressedJumpForWallJump = false;
                hasPressedDirectionForWallJump = false;
            }
        }

        // Animation calculation.
        if (myParent != null && myParent.overrideAnimation)
        {
            // A parent platform can dictate the state.
            State = myParent.GetAnimationState(this);
        }
        else
        {
            if (State != CharacterState.FLYING_BALLOON && State != CharacterState.SLOPE_SLIDING)
            {
                // Not grounded or during the jump cooldown, the character is airborne; leaving an
                // inertia platform without jumping adds its velocity.
                if (!m_IsGroundedExcludeClimbables && !m_HasHitFeet && forbiddenDirectionOnLadder == 0 || jumpButtonTimer > 0)
                {
                    if (State != CharacterState.DOUBLE_JUMPING)
                    {
                        State = CharacterState.AIRBORNE;
                        if (jumpCount == 0 && m_InteractedPlatform != null && m_InteractedPlatform.KeepsInertia)
                        {
                            velocity += m_InteractedPlatform.ActualVelocity;
                            m_InteractedPlatform = null;
                        }
                    }
                }
                // Falling faster than fallVelocity gives FALLING; climbing overrides both.
                if (velocity.y < jump.fallVelocity)
                {
                    State = CharacterState.FALLING;
                }

                if (startedClimbing)
                {
                    if (isClimbingUpOrDown)
                    {
                        State = CharacterState.CLIMBING;
                    }
                    else
                    {
                        State = CharacterState.HOLDING;
                    }
                }
            }
            else if (State == CharacterState.FLYING_BALLOON)
            {
                // Balloon vertical motion: with no input it sinks to glide speed, with input it
                // eases toward flying speed, and against a blocked side it is pushed back.
                if (balloon.m_VerticalForbiddenDirection == 0 || (characterInput.Y != 0 &&
                    Mathf.Sign(characterInput.Y) != balloon.m_VerticalForbiddenDirection))
                {
                    if (characterInput.Y == 0)
                    {
                        float currentGlidingSpeed = movement.m_GlidingSpeed * (1 - characterInput.Y * movement.m_FlyingGravityInputModifier);
                        if (velocity.y >= -currentGlidingSpeed)
                        {
                            float gravityModifier = 1;
                            if (m_AlteredGravity)
                            {
                                gravityModifier = m_GravityField.m_GravityModifier;
                            }
                            float multiplier = movement.m_FlyingGravityModifier * (1 - characterInput.Y * movement.m_FlyingGravityInputModifier);
                            float gravityAmount = frameTime * Physics.gravity.y * multiplier * gravityModifier;
                            if (balloon.m_VerticalForbiddenDirection == 0 || Mathf.Sign(gravityAmount) != Mathf.Sign(balloon.m_VerticalForbiddenDirection))
                            {
                                velocity.y += gravityAmount;
                            }
                        }
                        else
                        {
                            velocity.y = Mathf.Lerp(velocity.y, -currentGlidingSpeed, movement.m_BalloonBounceAcceleration * frameTime);
                        }
                    }
                    else
                    {
                        velocity.y = Mathf.Lerp(velocity.y, movement.m_FlyingSpeed * GetInputVector().y, RealFrameTime * movement.m_FlyingSpeedInputAcceleration);
                    }
                }
                else
                {
                    velocity.y = Mathf.Lerp(velocity.y, -balloon.m_VerticalForbiddenDirection * movement.m_BalloonBounceSpeed, RealFrameTime * movement.m_BalloonBounceAcceleration);
                }

                // After activation, the balloon state follows vertical speed and flags starts or
                // reversals.
                if (m_BalloonState != FlyingBalloonState.e_Activating)
                {
                    if (m_BalloonState == FlyingBalloonState.e_Idle)
                    {
                        if (Mathf.Abs(velocity.y) < maxSpeedForIdle)
                        {
                            m_BalloonState = FlyingBalloonState.e_Idle;
                            ForceSetCharacterState(CharacterState.FLYING_BALLOON);
                        }
                        else
                        {
                            if (Mathf.Abs(previousVelocityY) < maxSpeedForIdle || Mathf.Sign(previousVelocityY) != Mathf.Sign(velocity.y))
                            {
                                m_BalloonTransitionY = true;
                            }
                            if (velocity.y < 0)
                            {
                                m_BalloonState = FlyingBalloonState.e_Down;
                                ForceSetCharacterState(CharacterState.FLYING_BALLOON);
                            }
                            else
                            {
                                m_BalloonState = FlyingBalloonState.e_Up;
                                ForceSetCharacterState(CharacterState.FLYING_BALLOON);
                            }
                        }
                    }
                }
            }
        }
    }

	private void ReleaseDraggableObject()
	{
		// Letting go stops the object horizontally, clears the release flag and forces IDLE; it
		// needs SimpleCharacterInput.
		if (m_PushPullObject != null)
		{
			Vector3 newVel = m_PushPullObject.Velocity;
			newVel.x = 0;
			m_PushPullObject.Velocity = newVel;
			m_PushPullObject = null;
			m_PushPullObjectOffset = 0;
			((SimpleCharacterInput)characterInput).m_PushPullEnd = false;
			ForceSetCharacterState(CharacterState.IDLE);
			m_PushPullDirection = RC_Direction.NONE;
		}
	}

	public void CollectItem()
	{
		PlayOneShotSound(m_ParticlesSounds.m_CollectItemSound);
	}

	/// <summary>
	/// Caches the platform per collider, returning null if it already acted on this character this
	/// update, so each platform acts once per update.
	/// </summary>
	private Platform GetPlatform(Collider otherCollider)
	{
		Platform platformCollided = null;
		if (m_InteractedPlatform == null || m_InteractedPlatformCollider != otherCollider)
		{
			// Platform.
			if (otherCollider.CompareTag("Platform") || otherCollider.CompareTag("PlatformCollider"))
			{
				platformCollided = m_CollidersObjectsManager.GetColliderComponent<Platform>(otherCollider);
				m_InteractedPlatform = platformCollided;
				m_InteractedPlatformCollider = otherCollider;
			}
			// Not a platform.
			else
			{
				m_InteractedPlatform = null;
				m_InteractedPlatformCollider = null;
			}
		}
		// Keep reference for same collider.
		else
		{
			platformCollided = m_InteractedPlatform;
		}

		if (platformCollided != null)
		{
			if (platformCollided.HasInteractedThisUpdate(this))
			{
				platformCollided = null;
			}
		}

		return platformCollided;
	}

	/// <summary>
	/// Enters at once unless a field the character can't dismount holds it; then the new one is
	/// queued.
	/// </summary>
	public void EnterPotentialGravityField(GravityField gravityField)
	{
		if (m_GravityField == null || m_GravityField.m_PlayerDismount)
		{
			EnterGravityField(gravityField);
		}
		else if(m_GravityField != gravityField)
		{
			// Enter the gravity field when the character dismounts.
			m_PotentialGravityField = gravityField;
		}
	}

	/// <summary>
	/// Leaving the holding field enters the queued one; leaving the queued one forgets it.
	/// </summary>
	public void ExitPotentialGravityField(GravityField gravityField)
	{
		if (m_GravityField == gravityField && !gravityField.m_PlayerDismount)
		{
			EnterGravityField(m_PotentialGravityField);
			m_PotentialGravityField = null;
		}
		else if (m_PotentialGravityField == gravityField)
		{
			// Forget the gravity field if it is left before character dismounts it.
			m_PotentialGravityField = null;
		}
	}

	/// <summary>
	/// Rising along a new field's gravity stops the rise. Leaving returns velocity to world space.
	/// </summary>
	private void EnterGravityField(GravityField gravityField)
	{
		if (gravityField != null)
		{
			if (Vector3.Dot(myTransform.up, gravityField.GetGravityFieldDirection(myTransform.position)) > 0)
			{
			velocity.y = 0;
			}
			m_AlteredGravity = true;
			m_GravityField = gravityField;
		}
		else
		{
			velocity = myTransform.TransformVector(velocity);
			m_GravityField = null;
			m_AlteredGravity = false;
		}
	}

	public void ExitGravityField()
	{
		EnterGravityField(null);
	}

	/// <summary>
	/// Enters at once when none is active; otherwise queues it.
	/// </summary>
	public void EnterPotentialCameraTrigger(CameraChangeTrigger cameraTrigger)
	{
		// Every enter or exit call is handled, also several in one update.
		if (m_CameraTrigger == null)
		{
			m_CameraTrigger = cameraTrigger;
			ChangedCameraTrigger = true;
		}
		else if (m_CameraTrigger != cameraTrigger)
		{
			// Enter the camera change trigger when the character leaves the other one.
			m_PotentialCameraTrigger = cameraTrigger;
		}
	}

	/// <summary>
	/// Leaving the active trigger activates the queued one; leaving the queued one forgets it.
	/// </summary>
	public void ExitPotentialCameraTrigger(CameraChangeTrigger cameraTrigger)
	{
		if (m_CameraTrigger == cameraTrigger)
		{
			m_CameraTrigger = m_PotentialCameraTrigger;
			ChangedCameraTrigger = true;
			m_PotentialCameraTrigger = null;
		}
		else if (m_PotentialCameraTrigger == cameraTrigger)
		{
			// Forget the camera change trigger if it is left before the character leaves the other one.
			m_PotentialCameraTrigger = null;
		}
	}

	public void ExitCameraTrigger()
	{
		m_CameraTrigger = null;
		m_PotentialCameraTrigger = null;
	}

	/// <summary>
	/// Skill events go only from the player and reuse one event object.
	/// </summary>
	private void SendSkillEvent()
	{
		if (CompareTag("Player"))
		{
			if (m_EventManager != null)
			{
				m_EventManager.SendEvent(m_SkillEvent);
			}
		}
	}

	/// <summary>
	/// Includes the object stood on for context.
	/// </summary>
	private void SendPlatformingEvent(GameEventType type)
	{
		if(CompareTag("Player"))
		{
			if(m_EventManager != null)
			{
				GameEvent platformingEvent = new GameEvent();
				platformingEvent.m_Type = type;

				m_PlatformingEventData.m_Object = m_CurrentObjectStoodOn;

				platformingEvent.m_Data = m_PlatformingEventData;
				m_EventManager.SendEvent(platformingEvent);
			}
		}
	}

	private void DoLedgeHang()
	{
		// The ledge platform is fetched and acts once per update.
		if(m_PlatformLedgeHangingOn == null)
		{
			m_PlatformLedgeHangingOn = GetPlatform(m_LedgeHangingTransform.collider);
		}
		if (m_PlatformLedgeHangingOn && !m_PlatformLedgeHangingOn.HasInteractedThisUpdate(this))
		{
			m_PlatformLedgeHangingOn.DoAction(highestSideColliders[0], this);
		}
		switch (ledgeHangState)
		{
			case LedgeHangingState.TRANSITION:
				// Over transitionTime, the character moves along a Slerp onto the ledge, then
				// hangs with its hit boxes moved.
				velocity.y = 0;
				ledgeHangTimer += frameTime;
				State = CharacterState.LEDGE_HANGING;
				myTransform.position = Vector3.Slerp(ledgeHangOriginalPosition, m_LedgeHangingTransform.TransformPoint(m_LedgeHangingOffset), ledgeHangTimer / ledgeHanging.transitionTime);
				if (ledgeHangTimer > ledgeHanging.transitionTime)
				{
					ledgeHangTimer = 0;
					ledgeHangState = LedgeHangingState.HANG;
					myTransform.position = m_LedgeHangingTransform.TransformPoint(m_LedgeHangingOffset);
					DisplaceCollidersFoLedgeHang(true);
				}
				break;
			case LedgeHangingState.HANG:
				// Input away from the ledge or down lets go and starts the drop timer.
				if (!characterInput.jumpButtonDown && characterInput.X > 0 && ledgeHangDirection == RC_Direction.LEFT)
				{
					isLedgeHanging = false;
					ledgeDropTimer = ledgeHanging.ledgeDropTime;
					State = CharacterState.FALLING;
					DisplaceCollidersFoLedgeHang(false);
				}
				else if (!characterInput.jumpButtonDown && characterInput.X < 0 && ledgeHangDirection == RC_Direction.RIGHT)
				{
					isLedgeHanging = false;
					ledgeDropTimer = ledgeHanging.ledgeDropTime;
					State = CharacterState.FALLING;
					DisplaceCollidersFoLedgeHang(false);

				}
				else if (characterInput.Y < 0)
				{
					isLedgeHanging = false;
					ledgeDropTimer = ledgeHanging.ledgeDropTime;
					State = CharacterState.FALLING;
					DisplaceCollidersFoLedgeHang(false);

				}
				else if (characterInput.jumpButtonDown)
				{
					// Jumping away leaves the ledge with a forced push away and the ledge jump
					// speed.
					if ((characterInput.X < 0 && ledgeHangDirection == RC_Direction.RIGHT) ||
						(characterInput.X > 0 && ledgeHangDirection == RC_Direction.LEFT))
					{
						if (ledgeHanging.jumpOnlyInOppositeDirection)
						{
							oppositeDirectionTimer = ledgeHanging.oppositeDirectionTime;
							if (ledgeHangDirection == RC_Direction.LEFT)
							{
								velocity.x = m_ActualWalkSpeed;
							}
							else if (ledgeHangDirection == RC_Direction.RIGHT)
							{
								velocity.x = -1 * m_ActualWalkSpeed;
							}
						}

						isLedgeHanging = false;
						velocity.y = ledgeHanging.jumpVelocity;
						jumpCount = 2;
						Unparent();
						startedClimbing = false;

						jumpButtonTimer = jump.jumpTimer;
						jumpHeldTimer = 0;
						ledgeDropTimer = ledgeHanging.ledgeDropTime;
						if (ledgeHanging.jumpVelocity > 0)
						{
							State = CharacterState.JUMPING;
							if (m_Smoke.m_JumpSmoke != null)
							{
								m_InstantiatedJumpSmoke = ObjectPool.Instance.Instantiate(m_Smoke.m_JumpSmoke, m_Smoke.smallSmokeTransform.position, Quaternion.identity);
								m_InstantiatedJumpSmoke.parent = myTransform;
								m_InstantiatedJumpSmoke.localPosition = m_Smoke.smallSmokeTransform.localPosition;
								m_JumpSmokeTimer = m_Smoke.m_JumpSmokeTime;
							}
						}
						else
						{
							State = CharacterState.FALLING;
						}
						DisplaceCollidersFoLedgeHang(false);
					}
					else
					{
						// Jumping or up starts the climb.
						ledgeHangState = LedgeHangingState.CLIMBING;
						ledgeHangTimer = 0;
						m_IsLedgeClimbingUp = true;
						m_HasDoneClimbTest = false;
						DisplaceCollidersFoLedgeHang(false);
					}
				}
				else if (characterInput.Y > 0)
				{
					ledgeHangState = LedgeHangingState.CLIMBING;
					ledgeHangTimer = 0;
					m_IsLedgeClimbingUp = true;
					m_HasDoneClimbTest = false;
					DisplaceCollidersFoLedgeHang(false);
				}
				break;
			case LedgeHangingState.CLIMBING:
				if (m_IsLedgeClimbingUp)
				{
					// The climb eases toward the top over climbTime; once, at the test time, a
					// blocked space ahead reverses it.
					ledgeHangTimer += frameTime;
					if (m_LedgeClimbingTopOffset != m_LedgeHangingOffset)
					{
						float t = (ledgeHangTimer / ledgeHanging.climbTime);
                        t = Mathf.Clamp01(t);
						myTransform.position = Vector3.Lerp(m_LedgeHangingTransform.TransformPoint(m_LedgeHangingOffset),
							m_LedgeHangingTransform.TransformPoint(m_LedgeClimbingTopOffset), t);
						    
					}
					if (!m_HasDoneClimbTest && ledgeHangTimer > ledgeHanging.m_ClimbTestTime)
					{
						m_HasDoneClimbTest = true;
						RaycastHit[] hits = Physics.RaycastAll(myTransform.position + myTransform.up * ledgeHanging.climbOffset.y,
							myTransform.right * CurrentDirection, ledgeHanging.climbOffset.x, BackgroundLayerMask);
						bool collided = false;
						foreach (RaycastHit hit in hits)
						{
							if (!hit.collider.CompareTag(m_Tag))
							{
								collided = true;
							}
						}
						if (collided)
						{
							m_IsLedgeClimbingUp = false;
							State = CharacterState.LEDGE_CLIMBING_REVERSE;
						}
					}
					if (ledgeHangTimer > ledgeHanging.climbTime)
					{
						ledgeHangTimer = 0;
						State = CharacterState.LEDGE_CLIMB_FINISHED;
						ledgeHangState = LedgeHangingState.FINISHED;
					}
					else
					{
						State = CharacterState.LEDGE_CLIMBING;
					}
				}
				else
				{
					// Reversing eases back to the hang.
					ledgeHangTimer -= frameTime;
					if (m_LedgeClimbingTopOffset != m_LedgeHangingOffset)
					{
						float t = (ledgeHangTimer / ledgeHanging.climbTime);
						t = Mathf.Clamp01(t);
						myTransform.position = Vector3.Lerp(m_LedgeHangingTransform.TransformPoint(m_LedgeHangingOffset),
							m_LedgeHangingTransform.TransformPoint(m_LedgeClimbingTopOffset), t);
					}
					if (ledgeHangTimer <= 0)
					{
						ledgeHangTimer = 0;
						State = CharacterState.LEDGE_HANGING;
						ledgeHangState = LedgeHangingState.HANG;
					}
					else
					{
						State = CharacterState.LEDGE_CLIMBING_REVERSE;
					}
				}
				break;
			case LedgeHangingState.FINISHED:
				// Ends the climb by moving by the climb offset, mirrored for left ledges.
				isLedgeHanging = false;
				Vector3 offsetCopy = ledgeHanging.climbOffset;
				if (ledgeHangDirection == RC_Direction.LEFT)
				{
					offsetCopy.x *= -1;
				}
				myTransform.position += myTransform.rotation * offsetCopy;

				State = CharacterState.IDLE;
				break;
		}
	}

	private void DoLadderTop()
	{
		// Ladder-top steps: climb up then step off; step down, animate, pause 0.25 s, then climb.
		switch (ladderTopClimbState)
		{
			case LadderTopState.CLIMBING_UP:
				ledgeHangTimer += frameTime;
				if (ledgeHangTimer > climbing.climbTopAnimationTime)
				{
					ledgeHangTimer = 0;
					State = CharacterState.IDLE;
					ladderTopClimbState = LadderTopState.FINISHED_UP;
				}
				else
				{
					State = CharacterState.CLIMB_TOP_OF_LADDER_UP;
				}
				break;
			case LadderTopState.FINISHED_UP:
				isLadderTopClimbing = false;
				myTransform.position += climbing.climbOffset.y * myTransform.up;
				startedClimbing = false;
				State = CharacterState.IDLE;
				Unparent();
				break;
			case LadderTopState.CLIMBING_DOWN:
				myTransform.position += -climbing.climbOffset.y * myTransform.up;
				State = CharacterState.CLIMB_TOP_OF_LADDER_DOWN;
				ladderTopClimbState = LadderTopState.CLIMBING_DOWN_ACTION;
				break;
			case LadderTopState.CLIMBING_DOWN_ACTION:
				ledgeHangTimer += frameTime;
				if (ledgeHangTimer > climbing.climbTopDownAnimationTime)
				{
					ledgeHangTimer = 0;
					State = CharacterState.CLIMB_TOP_OF_LADDER_DOWN;
					ladderTopClimbState = LadderTopState.CLIMBING_DOWN_PAUSE;
				}
				else
				{
					State = CharacterState.CLIMB_TOP_OF_LADDER_DOWN;
				}
				break;
			case LadderTopState.CLIMBING_DOWN_PAUSE:
				ledgeHangTimer += frameTime;
				if (ledgeHangTimer > 0.25f)
				{
					ledgeHangTimer = 0;
					State = CharacterState.CLIMBING;
					ladderTopClimbState = LadderTopState.FINISHED_DOWN;
				}
				else
				{
					State = CharacterState.CLIMBING;
				}
				break;
			case LadderTopState.FINISHED_DOWN:
				isLadderTopClimbing = false;
				startedClimbing = true;
				State = CharacterState.CLIMBING;
				Vector2 newVelocity = Velocity;
				newVelocity.x = 0;
				Velocity = newVelocity;

				Unparent();
				break;
		}
	}

	/// <summary>
	/// Drops whatever parent is set.
	/// </summary>
	private void Unparent()
	{
		if(myParent != null)
		{
			Unparent(myParent);
		}
	}

	private void ApplyGravity()
	{
		// Flight handles its own vertical motion.
		if (State != CharacterState.FLYING_BALLOON)
		{
			Vector3 direction = Vector3.down;
			if (m_AlteredGravity)
			{
				direction = m_GravityField.GetGravityFieldDirection(myTransform.position);
				direction = myTransform.InverseTransformDirection(direction);
			}

			if (wall.canWallSlide && isWallSliding)
			{
				// Wall slides settle at terminal × wall factor. Example: -20 × 0.2 = -4.
				if (velocity.y == movement.terminalVelocity * wall.wallSlideGravityFactor)
				{
				}
				else if (velocity.y > movement.terminalVelocity * wall.wallSlideGravityFactor)
				{
					velocity.y += frameTime * Physics.gravity.y;
					if (velocity.y < movement.terminalVelocity * wall.wallSlideGravityFactor)
					{
						velocity.y = movement.terminalVelocity * wall.wallSlideGravityFactor;
					}
				}
				else
				{
					velocity.y -= frameTime * Physics.gravity.y;
					if (velocity.y > movement.terminalVelocity * wall.wallSlideGravityFactor)
					{
						velocity.y = movement.terminalVelocity * wall.wallSlideGravityFactor;
					}
				}
			}
			else
			{
				float terminalVelocityModifier = State == CharacterState.AIRBORNE_CROUCH ?
					movement.m_AirbourneCrouchTerminalVelocityModifier : 1;
				// Physics.gravity.y is negative, so this adds downward speed; an air crouch scales
				// it.
				velocity = velocity - (frameTime * Physics.gravity.y * terminalVelocityModifier * direction);
			}
		}
	}
	
	/// <summary>
	/// Restores colours, form, state, colliders, rotation and gravity, clearing stun, squash and
	/// push.
	/// </summary>
	public void Reset(){
		m_Invincibility.m_InvincibleMeshRenderer.material.color = m_InvincibleNormalColor;
		for (int i = 0; i < m_SkinnedMeshRenderers.Count; ++i)
        {
            SkinnedMeshRenderer renderer = m_SkinnedMeshRenderers[i];
            renderer.material.color = m_NormalColors[renderer];
        }
		SwitchInvincible(false);
		
		m_Stunned = false;

		isRepelled = false;
		stunTimer = 0;
		m_BlinkTimer = 0;
		ForceSetCharacterState(CharacterState.NONE);

		UpdateAnimation();
		EnableColliders(true);
		myTransform.localRotation = m_InitialRotation;

		if (m_GravityField != null)
		{
			m_GravityField.ForceRemoveCharacter(this);
		}
		if (m_PotentialGravityField != null)
		{
			m_PotentialGravityField.ForceRemoveCharacter(this);
		}
		m_PotentialGravityField = null;
		ExitGravityField();

		isCrouchDying = false;
		m_CanSlopeSlide = false;

		velocity = Vector3.zero;

		IsPushed = false;

		myTransform.up = Vector3.up;
		SwitchCape(true);
	}

	/// <summary>
	/// Turns all hit-box colliders on or off.
	/// </summary>
	private void EnableColliders(bool isEnabled)
	{
		for (int i = 0; i < m_HitBoxColliders.Count; ++i)
		{
			m_HitBoxColliders[i].enabled = isEnabled;
		}
	}

	/// <summary>
	/// While hanging, hit boxes are lowered, pushed back and scaled; otherwise they are restored.
	/// </summary>
	private void DisplaceCollidersFoLedgeHang(bool isLedgeHanging)
	{
		Vector3 newLocalPosition;
		Vector3 newLocalScale;
		for (int i = 0; i < m_HitBoxColliders.Count; ++i)
		{
			newLocalPosition = m_HitBoxColliders[i].transform.localPosition;
			newLocalPosition.y = isLedgeHanging ? -ledgeHanging.m_LedgeHangColliderOffsetY : 0;
			newLocalPosition.z = isLedgeHanging ? -ledgeHanging.m_LedgeHangColliderOffsetZ : 0;
			m_HitBoxColliders[i].transform.localPosition = newLocalPosition;

			newLocalScale = m_HitBoxColliders[i].transform.localScale;
			newLocalScale.y = isLedgeHanging ? ledgeHanging.m_LedgeHangColliderScaleY : 1;
			m_HitBoxColliders[i].transform.localScale = newLocalScale;
		}
	}

	private void SquashedDeath()
	{
		// Squashes the player, except while crouch sliding or pushed.
		if (CompareTag("Player") && State != CharacterState.CROUCH_SLIDING && !IsPushed)
		{
			bool squashed = false;
			bool squashedLeft = false;
			bool squashedRight = false;
			bool isFreeToCrouch = false;
			bool squashedAgainst = false;
			if (m_HasHitFeet)
			{
				if (myParent == null || (!((myParent is Rope) || myParent is Ladder)))
				{
					squashedAgainst = ObjectStoodOn.CompareTag("Squashing") || ObjectStoodOn.CompareTag("Spikes");
					foreach (RaycastCollider head in headColliders)
					{
						if (!squashed)
						{
							// A head ray started below the feet checks for something pressing
							// down. Example: head 0.5, feet 0.5, threshold 0.3 means squashed
							// below 0.7.
							RaycastHit hit = head.GetCollision(BackgroundLayerMask, feetColliders[0].distance, -feetColliders[0].distance);
							if (hit.collider != null && hit.distance < head.distance + feetColliders[0].distance - m_SquashDeathThreshold)
							{
								squashed = true;
								if (hit.collider.CompareTag("Squashing") || hit.collider.CompareTag("Spikes"))
								{
									squashedAgainst = true;
								}
							}

							// While squash crouching, a clear crouch space lets it stop.
							if (isCrouchDying)
							{
								float headDetectionDistance = head.distance * (crouch.heightReductionFactor - 1);
								hit = head.GetCollision(BackgroundLayerMask, feetColliders[0].distance + headDetectionDistance
									+ headColliders[0].offset.y, -(feetColliders[0].distance + headColliders[0].offset.y));
								if (hit.collider == null)
								{
									isFreeToCrouch = true;
								}
							}
						}
					}
				}
			}

			Vector3 rightPoint = Vector3.zero;
			Vector3 leftPoint = Vector3.zero;
			// Side rays look for squashing walls on both sides.
			if (!m_HasHitFeet || !squashed)
			{
				for (int i = 0; i < sides.Length; i++)
				{
					RaycastHit adjustment;
					float wallSlideOffset = 0;
					if (!isCrouching || !crouch.useHeightReduction || sides[i].offset.y <= crouch.ignoredSideCollidersHigherThan)
					{
						adjustment = sides[i].GetCollision(BackgroundLayerMask, wallSlideOffset);
						if (adjustment.collider != null)
						{
							if (adjustment.collider.CompareTag("Squashing") || adjustment.collider.CompareTag("Spikes"))
							{
								squashedAgainst = true;
								if (!squashedRight && sides[i].direction == RC_Direction.RIGHT)
								{
									squashedRight = true;
									rightPoint = adjustment.point;
								}
								else if (!squashedLeft && sides[i].direction == RC_Direction.LEFT)
								{
									squashedLeft = true;
									leftPoint = adjustment.point;
								}
							}
						}
					}
				}
			}

			// Walls closing narrower than the feet span kill. Example: feet -0.3 to 0.3 give span
			// 0.6.
			if (squashedRight && squashedLeft && squashedAgainst)
			{
				float minX = 0;
				float maxX = 0;
				foreach (RaycastCollider foot in feetColliders)
				{
					if (foot.offset.x > maxX)
					{
						maxX = foot.offset.x;
					}
					else if (foot.offset.x < minX)
					{
						minX = foot.offset.x;
					}
				}

				if (Mathf.Abs(Vector3.Dot(rightPoint - leftPoint, transform.right)) < maxX - minX)
				{
					DoSquashDeath();
				}
			}
			else if (m_HasHitFeet && squashed)
			{
				// A press starts the crouch countdown, doubled when moving and endless against
				// non-squashing surfaces; against a squashing one while already crouching, the
				// character dies.
				if (!isCrouchDying)
				{
					isCrouchDying = true;
					crouchDyingTimer = crouchDyingTime;
                    if (ActualVelocity != Vector2.zero)
                    {
                        crouchDyingTimer *= 2f;
                    }
                    if (!squashedAgainst)
                        crouchDyingTimer = float.PositiveInfinity;
				}
                else if (squashedAgainst)
				{
					DoSquashDeath();
				}
			}
			else if (isFreeToCrouch)
			{
				isCrouchDying = false;
			}
		}
	}

	/// <summary>
	/// Kills the player and sends the squash event.
	/// </summary>
	private void DoSquashDeath()
	{
		if (CompareTag("Player"))
		{
			m_Health.Die();
			if (m_EventManager != null)
			{
				m_EventManager.SendEvent(m_SquashedDeathEvent);
			}
		}
		else if (CompareTag("Enemy"))
		{
			(this as EnemyBounceAndFallOld).Kill();
		}
	}

	public void Dance()
	{
		m_MustDance = true;
	}

	/// <summary>
	/// X becomes its sign; magnitude over 1 is normalized. Example: (0.3, 0.8) gives (1, 0.8), then
	/// (0.78, 0.62).
	/// </summary>
	private Vector2 GetInputVector()
	{
		Vector2 finalVector = new Vector2(characterInput.X, characterInput.Y);
		if (finalVector.x != 0)
		{
			finalVector.x = Mathf.Sign(finalVector.x);
		}

		if (finalVector.magnitude >= 1.0f)
		{
			finalVector.Normalize();
		}

		return finalVector;
	}

	private void PlayLandingEffects(bool playLandingFootstepsSound)
	{
		// Landing sound after airborne states, not overlapping; head-butt particles on an air
		// crouch.
		if (m_LandingSoundDuration <= 0 && playLandingFootstepsSound)
		{
			if (State == CharacterState.AIRBORNE || State == CharacterState.DOUBLE_JUMPING || State == CharacterState.FALLING || State == CharacterState.JUMPING
				|| State == CharacterState.AIRBORNE_CROUCH)
			{
				if (m_ParticlesSounds.m_HeadButtGroundSound && State == CharacterState.AIRBORNE_CROUCH)
				{
					m_LandingSoundDuration = m_ParticlesSounds.m_HeadButtGroundSound.length;
					PlayOneShotSound(m_ParticlesSounds.m_HeadButtGroundSound);
				}
				else if (m_ParticlesSounds.landingFootsteps)
				{
					m_LandingSoundDuration = m_ParticlesSounds.landingFootsteps.length;
					PlayOneShotSound(m_ParticlesSounds.landingFootsteps);
					SendPlatformingEvent(GameEventType.e_PlayerLanded);
				}
			}
		}

		if (State == CharacterState.AIRBORNE_CROUCH)
		{
			PlayHeadButtParticles();
		}
	}

	private void PlayHeadButtParticles()
	{
		// Head-butt particles at most twice a second.
		if (m_HeadButtParticlesTimer <= 0 && m_ParticlesSounds.m_HeadButtParticlesPrefab != null)
		{
			m_HeadButtParticlesTimer = 0.5f;
			ObjectPool.Instance.Instantiate(m_ParticlesSounds.m_HeadButtParticlesPrefab, myTransform.position, Quaternion.identity);
			SendPlatformingEvent(GameEventType.e_PlayerHeadButt);
		}
	}

	/// <summary>
	/// Balloon settings.
	/// </summary>
	[System.Serializable]
	public class BalloonDetails
	{
		public Balloon m_Balloon;
		public Balloon m_InvincibleBalloon;
		public bool m_CooldownOnBalloonPutAway;
		public bool m_BalloonPutAwayEnabled = true;
		public float m_BalloonCooldown = 10.0f;
		public float m_BalloonLaunchTime = 0.5f;
	}

	/// <summary>
	/// Push/pull settings.
	/// </summary>
	[System.Serializable]
	public class PushPullDetails
	{
		public bool m_PushPullEnabled;
		public AudioClip m_PushSound;
		public AudioClip m_PullSound;
		public float m_PushPullSpeed = 3.0f;
		public float m_SetUpSpeed = 9.0f;
		public float m_PushPullSkinSize = 0.5f;
		public float m_PushPullOffset = 0.1f;
		public float m_ReleaseObjectDistance = 1.0f;
		public float m_VerticalVelocityRelease = 1.0f;
		public float m_PushPullSpeedMultiplierPush = 1.25f;
		public float m_PushPullSpeedMultiplierPull = 1.25f;
	}

	[System.Serializable]
	public class SlopeMovementDetails
	{
		public float m_SlopeAccelerationModifier = 5.0f;
		public float m_DownhillSpeedMultiplier = 2.0f;
	}

	/// <summary>
	/// Stun settings.
	/// </summary>
	[System.Serializable]
	public class StunDetails
	{
		public int m_StunDirection;
		public AudioClip m_StunSound;
		public float m_StunSpeed = 10.0f;
		public float m_BlinkTime = 0.05f;
		public Color m_BlinkColor = Color.red;
	}

	/// <summary>
	/// Invincibility settings.
	/// </summary>
	[System.Serializable]
	public class InvincibilityDetails
	{
		public GameObject m_NormalGameObject;
		public GameObject m_InvincibleGameObject;
		public Renderer m_InvincibleMeshRenderer;
		public GameObject m_InvincibleParticles;
		public GameObject m_InvincibleParticlesPrefab;
		public GameObject m_NormalParticles;
		public GameObject m_NormalParticlesPrefab;
		public AudioClip m_InvincibleSound;
		public AudioClip m_NormalSound;
		public int m_InvincibleNumberOfCoins = 10;
		public float m_InvincibleTime = 30.0f;
		public Color m_InvincibleColor = Color.yellow;
		public float m_SwitchTime = 1.0f;
		public float m_InvincibleRadiusKillZone = 1.0f;
	}
}

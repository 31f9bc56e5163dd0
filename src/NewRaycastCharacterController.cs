/*
 * Moves a 2D character by rays rather than by Unity physics. Move turns a local velocity into
 * world space, adds one-shot extra and impulse velocities, and applies gravity. It shortens the
 * frame's step with a ray along the path, then moves. After moving, Move re-casts the side, head
 * and feet rays, detects edges, picks a target up vector from the surfaces hit, and pushes the
 * body out of anything it entered. Update separately turns the transform toward that target up and
 * decides stability. Awake must run before Start, which reads the cached transform and ray sets
 * and builds the activation triggers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewRaycastCharacterController : ComponentCacheHandler
{
	/// <summary>
	/// Tuning shown in the Inspector. m_RotationSpeed caps degrees turned per second in
	/// UpdateRotation, m_MaxRotation is the target slope beyond which the body can become unstable,
	/// m_MaxSlopeReachedBackSpeed drives the slide back in Move, the ledge values size the edge
	/// probes in CheckForEdge, and m_SlopeLookAhead lengthens the feet rays.
	/// </summary>
	[Serializable]
	public class SlopeDetails
	{
		public bool m_AllowSlopes = true;

		public float m_RotationSpeed = 0.25f;

		public float m_ReturnToNormalModifier = 5f;

		public float m_UpsideDownRotationModifier = 500f;

		public float m_AlteredGravityRotationSpeed = 5f;

		public float m_MaxRotation = 45f;

		public float m_MaxSlopeReachedBackSpeed = 5f;

		public float m_LedgeDistance = 1f;

		public float m_LedgeHeight = 1f;

		public float m_SlopeLookAhead = 0.25f;
	}

	/// <summary>
	/// Callback signature raised at the end of every UpdateCollisions.
	/// </summary>
	public delegate void CollisionUpdatedEvent();

	/// <summary>
	/// Awake gives any entry without a transform this object's transform and measures the group's
	/// reach and horizontal spread.
	/// </summary>
	public RaycastCollider[] m_FeetColliders;

	/// <summary>
	/// Added in Start and placed at the mean feet offset, pushed down by half the longest feet ray
	/// distance.
	/// </summary>
	private RaycastColliderActivationTrigger m_FeetTrigger;

	public RaycastCollider[] m_HeadColliders;

	private RaycastColliderActivationTrigger m_HeadTrigger;

	public RaycastCollider[] m_SideColliders;

	private RaycastColliderActivationTrigger m_LeftTrigger;

	private RaycastColliderActivationTrigger m_RightTrigger;

	/// <summary>
	/// Index 0 holds the right-facing side ray with the greatest y offset and index 1 the
	/// left-facing one; SwitchColliders swaps them when directions flip.
	/// </summary>
	private RaycastCollider[] m_HighestSideColliders;

	/// <summary>
	/// Every collider on this object and its children, gathered in Start; ray hits on any of them
	/// are discarded as self-hits.
	/// </summary>
	private Collider[] m_Colliders;

	public SlopeDetails m_Slope;

	/// <summary>
	/// Up direction the body turns toward. CalculateSlope sets it from averaged feet normals, from
	/// a wall normal, or from the direction opposite gravity.
	/// </summary>
	private Vector3 m_TargetUp;

	/// <summary>
	/// When false, Move cancels motion along the body's right and slides it back down the slope.
	/// </summary>
	private bool m_IsStable;

	private float m_TargetSlope;

	public int m_BackgroundLayer;

	public int m_PassThroughLayer;

	public int m_ClimableLayer;

	public float m_PhysicsSphereCheckRadius = 1f;

	/// <summary>
	/// A value of -1 leaves the mask at 0. Hits on this layer set the hit flags but add no push-out
	/// and no grounded foot.
	/// </summary>
	public int m_SpecialColliderLayer = -1;

	private int m_SpecialColliderLayerMask;

	public float m_GroundedLookAhead = 0.25f;

	public bool m_ApplyGravity = true;

	public float m_EdgeDetectionDistance = 0.5f;
	/// <summary>
	/// Stays 0 when the layer is negative, so OR-ing it into a mask adds nothing.
	/// </summary>
	private int m_ClimableLayerMask;

	private int m_PassThroughLayerMask;

	private bool m_PreviousGrounded;

	private bool m_IsGrounded;

	private bool m_IsGroundedExcludeClimbables;

	/// <summary>
	/// Index of the last feet ray that hit a non-special collider this update, or -1; CheckForEdge
	/// compares probe hits against that ray's object.
	/// </summary>
	private int m_FootHitIndex;

	/// <summary>
	/// Signed ground slope in degrees measured from the feet rays; it also lengthens the downward
	/// edge probe.
	/// </summary>
	private float m_SlopeValue;

	/// <summary>
	/// Body-local velocity without the impulse part; this value carries over between frames.
	/// </summary>
	private Vector2 m_Velocity;

	/// <summary>
	/// Local velocity with the impulse included. Its signs decide which way the path clip backs off
	/// and whether a push-out opposes the motion.
	/// </summary>
	private Vector2 m_VelocityWithImpulse;

	public bool m_IgnorePause;

	/// <summary>
	/// World-space step for this frame, velocity times frame time, possibly shortened by
	/// CalculateDisplacementForCollisions.
	/// </summary>
	private Vector2 m_Displacement;

	/// <summary>
	/// Local push-out gathered after moving, rotated into world space before it is applied.
	/// </summary>
	private Vector2 m_Adjustment;

	private Vector3 m_PreviousPosition;

	private int m_HeroTriggerLayerMask;

	private bool m_PreviousHasHitFeet;

	/// <summary>
	/// Default hit with a null collider, used to clear hit slots.
	/// </summary>
	private RaycastHit m_EmptyHitInfo;

	/// <summary>
	/// Signed side penetration of the deepest side hit, projected on the body's right. Example: a
	/// ray of length 0.5 hitting at 0.3 against a wall with normal -right gives -0.2.
	/// </summary>
	private float m_ForceSide;

	/// <summary>
	/// Whether each ray group is cast. UpdateCollisions sets all four to true, and BasicSphereCheck
	/// can narrow them to the groups near a hit.
	/// </summary>
	private bool m_CheckLeft;

	private bool m_CheckRight;

	/// <summary>
	/// Range of side ray y offsets, set in Awake; BasicSphereCheck tests hit heights against it.
	/// </summary>
	private float m_SideLargestOffset;

	private float m_SideSmallestOffset;

	private bool m_HasHitSides;

	private RaycastHit[] m_SideCollisions;

	private float m_ForceFeet;

	private bool m_CheckFeet;

	private float m_FeetLargestOffset;

	private float m_FeetSmallestOffset;

	private bool m_HasHitFeet;

	private RaycastHit[] m_FeetCollisions;

	private RaycastHit[] m_LadderCollisions;

	private float m_ForceHead;

	private bool m_CheckHead;

	private float m_HeadLargestOffset;

	private float m_HeadSmallestOffset;

	private bool m_HasHitHead;

	private RaycastHit[] m_HeadCollisions;

	private Transform m_Transform;

	private Vector3 m_LedgeHangOffset;

	private GravityFieldManager m_GravityFieldManager;

	private CollisionUpdatedEvent m_CollisionUpdatedListener;

	private CollisionUpdatedEvent m_PrioritaryCollisionUpdatedListener;

	/// <summary>
	/// While true, side rays whose y offset is above m_IgnoreSideCollidersHigherThan are not cast.
	/// </summary>
	private bool m_HeightReduced;

	private float m_IgnoreSideCollidersHigherThan;

	private CollisionManager m_CollisionManager;

	private RaycastHit m_TrajectoryHit;

	private Vector3 m_TrajectoryHitVector;

	/// <summary>
	/// Longest reach of each ray group: distance plus the absolute offset along the ray's axis. It
	/// is used to back the path clip off a wall so the rays can still reach it.
	/// </summary>
	private float m_SideColliderLength;

	private float m_HeadColliderLength;

	private float m_FeetColliderLength;

	/// <summary>
	/// Move returns at once while this is false; Start sets it to true.
	/// </summary>
	public bool IsEnabled { get; set; }

	public RaycastCollider[] HighestSideColliders
	{
		get
		{
			return m_HighestSideColliders;
		}
	}

	public bool IsStable
	{
		get
		{
			return m_IsStable;
		}
	}

	public float TargetSlope
	{
		get
		{
			return m_TargetSlope;
		}
	}

	/// <summary>
	/// Signed angle between the body's up and the direction opposite gravity, updated only on
	/// frames where UpdateRotation turns the body.
	/// </summary>
	public float ActualSlope { get; protected set; }

	public int BackgroundLayerMask { get; protected set; }

	/// <summary>
	/// Extra length added to every side ray cast.
	/// </summary>
	public float SideColliderAdditionalDistance { get; set; }

	public int PassThroughLayerMask
	{
		get
		{
			return m_PassThroughLayerMask;
		}
	}

	/// <summary>
	/// Compared against 1 for right and -1 for left. It picks which side hits count and which way
	/// the edge probes look.
	/// </summary>
	public int CurrentDirection { get; set; }

	public float CrouchHeightMultiplier { get; protected set; }

	public bool Grounded
	{
		get
		{
			return m_IsGrounded;
		}
	}

	public bool GroundedExcludeClimbables
	{
		get
		{
			return m_IsGroundedExcludeClimbables;
		}
	}

	/// <summary>
	/// With climbables included, ground counts as found on climbables only when CollisionManager
	/// reports a TopStepPlatform under the feet. Otherwise only non-climbable ground counts.
	/// </summary>
	public bool ActuallyGrounded
	{
		get
		{
			return (IncludeClimbables && m_IsGrounded && (m_IsGroundedExcludeClimbables || m_CollisionManager.FeetPlatform is TopStepPlatform)) || (!IncludeClimbables && m_IsGroundedExcludeClimbables);
		}
	}

	/// <summary>
	/// One-shot flag: the next Move treats the body as airborne and clears the flag.
	/// </summary>
	public bool ForceUngrounded { get; set; }

	public bool PreviousGrounded
	{
		get
		{
			return m_PreviousGrounded;
		}
	}

	public int NumberOfGroundedFeet { get; protected set; }

	public int NumberOfSideCollisions { get; protected set; }

	public Vector2 Velocity
	{
		get
		{
			return m_Velocity;
		}
		set
		{
			m_Velocity = value;
		}
	}

	public Vector2 VelocityWithImpulse
	{
		get
		{
			return m_VelocityWithImpulse;
		}
	}

	/// <summary>
	/// World-space velocity added once by the next Move, then cleared.
	/// </summary>
	public Vector2 AddedVelocity { get; set; }

	/// <summary>
	/// World-space velocity that adds to this Move's displacement. It is subtracted back out before
	/// m_Velocity is stored, so it never carries over. Move or ApplyImpulse clears it.
	/// </summary>
	public Vector2 ImpulseAddedVelocity { get; set; }

	/// <summary>
	/// Measured from the position change in MoveController, before the push-out.
	/// </summary>
	public Vector2 ActualVelocity { get; protected set; }

	public float RealFrameTime
	{
		get
		{
			if (m_IgnorePause)
			{
				return FrameTimeManager.FrameTimeIgnoreTimeScale;
			}
			return FrameTimeManager.FrameTime;
		}
	}

	/// <summary>
	/// Set by CheckForEdge; while true, CalculateSlope ignores the feet normals.
	/// </summary>
	public bool OnEdge { get; protected set; }

	public bool EnableEdgeDetection { get; set; }

	/// <summary>
	/// Reset to m_LedgeHeight on each edge check, then replaced by the forward downward probe's hit
	/// distance when that probe hits.
	/// </summary>
	public float ActualLedgeHeight { get; protected set; }

	public float ForceSide
	{
		get
		{
			return m_ForceSide;
		}
	}

	public bool HasHitSides
	{
		get
		{
			return m_HasHitSides;
		}
	}

	/// <summary>
	/// Move clears the three PassThrough flags on every frame it moves; when one is set afterwards,
	/// the matching push-out is skipped.
	/// </summary>
	public bool PassThroughSides { get; set; }

	public RaycastHit[] SideCollisions
	{
		get
		{
			return m_SideCollisions;
		}
	}

	/// <summary>
	/// 0 when the highest right ray hit, 1 for the highest left ray, -1 for neither; TopCollider
	/// keeps its last value when nothing hits.
	/// </summary>
	public int TopColliderHit { get; protected set; }

	public Collider TopCollider { get; protected set; }

	public bool HasHitFeet
	{
		get
		{
			return m_HasHitFeet;
		}
	}

	public bool PassThroughFeet { get; set; }

	/// <summary>
	/// Makes IsGrounded return false, which also stops the feet rays from being cast.
	/// </summary>
	public bool IgnoreFeetCollisions { get; set; }

	public RaycastHit[] FeetCollisions
	{
		get
		{
			return m_FeetCollisions;
		}
	}

	public RaycastHit[] LadderCollisions
	{
		get
		{
			return m_LadderCollisions;
		}
	}

	public bool HasHitHead
	{
		get
		{
			return m_HasHitHead;
		}
	}

	public bool PassThroughHead { get; set; }

	public RaycastHit[] HeadCollisions
	{
		get
		{
			return m_HeadCollisions;
		}
	}

	public Transform CachedTransform
	{
		get
		{
			return m_Transform;
		}
	}

	public Vector3 LedgeHangOffset
	{
		get
		{
			return m_LedgeHangOffset;
		}
		set
		{
			m_LedgeHangOffset = value;
		}
	}

	public bool IncludeClimbables { get; set; }

	public bool IncludePassThrough { get; set; }

	/// <summary>
	/// Set when no solid side hit was found but a side ray touches the pass-through layer.
	/// </summary>
	public bool SidePassThrough { get; protected set; }

	public bool IgnoreDownwardImpulse { get; set; }

	/// <summary>
	/// Reads 1 and ignores writes when there is no GravityFieldManager.
	/// </summary>
	public float SpecialGravityModifier
	{
		get
		{
			if (m_GravityFieldManager != null)
			{
				return m_GravityFieldManager.SpecialGravityModifier;
			}
			return 1f;
		}
		set
		{
			if (m_GravityFieldManager != null)
			{
				m_GravityFieldManager.SpecialGravityModifier = value;
			}
		}
	}

	/// <summary>
	/// Without a GravityFieldManager, gravity falls back to the project's Physics.gravity.
	/// </summary>
	public float GravityStrength
	{
		get
		{
			if (m_GravityFieldManager != null)
			{
				return m_GravityFieldManager.GravityStrength;
			}
			return Mathf.Abs(Physics.gravity.y);
		}
	}

	public Vector3 GravityDirection
	{
		get
		{
			if (m_GravityFieldManager != null)
			{
				return m_GravityFieldManager.GravityDirection;
			}
			return Physics.gravity.normalized;
		}
	}

	public Vector3 LocalGravityDirection
	{
		get
		{
			return m_Transform.InverseTransformDirection(GravityDirection);
		}
	}

	/// <summary>
	/// When true, gravity pulls along the body's -up instead of the gravity direction. Move clears
	/// it when the body is grounded but unstable.
	/// </summary>
	public bool ApplyGravityTowardsFeet { get; set; }

	public bool AllowUpdateRotation { get; set; }

	/// <summary>
	/// Caches the transform and measures each ray group: its longest reach and its smallest and
	/// largest cross offsets. It also sizes the hit arrays to the groups. With no side colliders it
	/// returns early and leaves the side arrays null.
	/// </summary>
	private void Awake()
	{
		m_Transform = base.transform;
		float num = 0f;
		m_FeetSmallestOffset = float.PositiveInfinity;
		m_FeetLargestOffset = float.NegativeInfinity;
		if (m_FeetColliders != null)
		{
			foreach (RaycastCollider feetCollider in m_FeetColliders)
			{
				if (feetCollider.transform == null)
				{
					feetCollider.transform = base.transform;
				}
				// Reach along the ray's vertical axis, e.g. distance 0.4 with offset y -0.5 gives
				// 0.9.
				num = feetCollider.distance + Mathf.Abs(feetCollider.offset.y);
				if (num > m_FeetColliderLength)
				{
					m_FeetColliderLength = num;
				}
				if (feetCollider.offset.x < m_FeetSmallestOffset)
				{
					m_FeetSmallestOffset = feetCollider.offset.x;
				}
				if (feetCollider.offset.x > m_FeetLargestOffset)
				{
					m_FeetLargestOffset = feetCollider.offset.x;
				}
			}
			m_FeetCollisions = new RaycastHit[m_FeetColliders.Length];
			m_LadderCollisions = new RaycastHit[m_FeetColliders.Length];
		}
		num = 0f;
		m_HeadSmallestOffset = float.PositiveInfinity;
		m_HeadLargestOffset = float.NegativeInfinity;
		if (m_HeadColliders != null)
		{
			foreach (RaycastCollider headCollider in m_HeadColliders)
			{
				if (headCollider.transform == null)
				{
					headCollider.transform = base.transform;
				}
				num = headCollider.distance + Mathf.Abs(headCollider.offset.y);
				if (num > m_HeadColliderLength)
				{
					m_HeadColliderLength = num;
				}
				if (headCollider.offset.x < m_HeadSmallestOffset)
				{
					m_HeadSmallestOffset = headCollider.offset.x;
				}
				if (headCollider.offset.x > m_HeadLargestOffset)
				{
					m_HeadLargestOffset = headCollider.offset.x;
				}
			}
			m_HeadCollisions = new RaycastHit[m_HeadColliders.Length];
		}
		num = 0f;
		m_SideSmallestOffset = float.PositiveInfinity;
		m_SideLargestOffset = float.NegativeInfinity;
		if (m_SideColliders == null)
		{
			return;
		}
		// A sentinel of -9999 lets any real offset win; when two offsets tie, the first ray found
		// is kept.
		float[] array = new float[2] { -9999f, -9999f };
		m_HighestSideColliders = new RaycastCollider[2];
		foreach (RaycastCollider sideCollider in m_SideColliders)
		{
			if (sideCollider.transform == null)
			{
				sideCollider.transform = base.transform;
			}
			if (sideCollider.direction == RC_Direction.RIGHT && sideCollider.offset.y > array[0])
			{
				m_HighestSideColliders[0] = sideCollider;
				array[0] = sideCollider.offset.y;
			}
			else if (sideCollider.direction == RC_Direction.LEFT && sideCollider.offset.y > array[1])
			{
				m_HighestSideColliders[1] = sideCollider;
				array[1] = sideCollider.offset.y;
			}
			num = sideCollider.distance + Mathf.Abs(sideCollider.offset.x);
			if (num > m_SideColliderLength)
			{
				m_SideColliderLength = num;
			}
			if (sideCollider.offset.y < m_SideSmallestOffset)
			{
				m_SideSmallestOffset = sideCollider.offset.y;
			}
			if (sideCollider.offset.y > m_SideLargestOffset)
			{
				m_SideLargestOffset = sideCollider.offset.y;
			}
		}
		m_SideCollisions = new RaycastHit[m_SideColliders.Length];
	}

	/// <summary>
	/// Builds the layer masks and adds four activation triggers. Each trigger sits at the mean
	/// offset of its rays, pushed outward by half the longest ray distance. Example: feet at y -0.5
	/// with distances 0.4 and 0.6 put the feet trigger at y -0.8.
	/// </summary>
	private void Start()
	{
		IsEnabled = true;
		AllowUpdateRotation = true;
		EnableEdgeDetection = true;
		AllowUpdateRotation = true;
		m_TargetUp = m_Transform.up;
		m_EmptyHitInfo = default(RaycastHit);
		BackgroundLayerMask = 1 << m_BackgroundLayer;
		// The "Enemy" layer is always part of the background mask, so enemies block rays as solid
		// ground does.
		BackgroundLayerMask |= 1 << LayerMask.NameToLayer("Enemy");
		if (m_SpecialColliderLayer >= 0)
		{
			m_SpecialColliderLayerMask = 1 << m_SpecialColliderLayer;
		}
		if (m_ClimableLayer >= 0)
		{
			m_ClimableLayerMask = 1 << m_ClimableLayer;
		}
		if (m_PassThroughLayer >= 0)
		{
			m_PassThroughLayerMask = 1 << m_PassThroughLayer;
		}
		m_HeroTriggerLayerMask = 1 << LayerMask.NameToLayer("HeroTrigger");
		m_FeetTrigger = base.gameObject.AddComponent<RaycastColliderActivationTrigger>();
		m_FeetTrigger.Init();
		m_FeetTrigger.LayerMaskToDetect = BackgroundLayerMask | m_ClimableLayerMask | m_PassThroughLayerMask | m_SpecialColliderLayerMask;
		m_FeetTrigger.Radius = 1f;
		Vector3 zero = Vector3.zero;
		float num = 0f;
		foreach (RaycastCollider feetCollider in m_FeetColliders)
		{
			zero += feetCollider.offset;
			if (num < feetCollider.distance)
			{
				num = feetCollider.distance;
			}
		}
		zero /= m_FeetColliders.Length;
		zero.y -= num * 0.5f;
		m_FeetTrigger.Offset = zero;
		m_HeadTrigger = base.gameObject.AddComponent<RaycastColliderActivationTrigger>();
		m_HeadTrigger.Init();
		m_HeadTrigger.LayerMaskToDetect = BackgroundLayerMask | m_SpecialColliderLayerMask;
		m_HeadTrigger.Radius = 1f;
		zero = Vector3.zero;
		num = 0f;
		foreach (RaycastCollider headCollider in m_HeadColliders)
		{
			zero += headCollider.offset;
			if (num < headCollider.distance)
			{
				num = headCollider.distance;
			}
		}
		zero /= m_HeadColliders.Length;
		zero.y += num * 0.5f;
		m_HeadTrigger.Offset = zero;
		m_LeftTrigger = base.gameObject.AddComponent<RaycastColliderActivationTrigger>();
		m_LeftTrigger.Init();
		m_LeftTrigger.LayerMaskToDetect = BackgroundLayerMask | m_PassThroughLayerMask | m_SpecialColliderLayerMask;
		m_LeftTrigger.Radius = 1f;
		zero = Vector3.zero;
		num = 0f;
		// Counts left-facing rays so the sum of offsets can be averaged.
		int num2 = 0;
		foreach (RaycastCollider sideCollider in m_SideColliders)
		{
			if (sideCollider.direction == RC_Direction.LEFT)
			{
				zero += sideCollider.offset;
				num2++;
				if (num < sideCollider.distance)
				{
					num = sideCollider.distance;
				}
			}
		}
		zero /= num2;
		zero.x -= num * 0.5f;
		m_LeftTrigger.Offset = zero;
		m_RightTrigger = base.gameObject.AddComponent<RaycastColliderActivationTrigger>();
		m_RightTrigger.Init();
		m_RightTrigger.LayerMaskToDetect = BackgroundLayerMask | m_PassThroughLayerMask | m_SpecialColliderLayerMask;
		m_RightTrigger.Radius = 1f;
		zero = Vector3.zero;
		num = 0f;
		num2 = 0;
		foreach (RaycastCollider sideCollider in m_SideColliders)
		{
			if (sideCollider.direction == RC_Direction.RIGHT)
			{
				zero += sideCollider.offset;
				num2++;
				if (num < sideCollider.distance)
				{
					num = sideCollider.distance;
				}
			}
		}
		zero /= num2;
		zero.x += num * 0.5f;
		m_RightTrigger.Offset = zero;
		IncludeClimbables = true;
		IncludePassThrough = true;
		m_CollisionManager = GetComponent<CollisionManager>();
		m_GravityFieldManager = GetComponent<GravityFieldManager>();
		if (base.collider != null)
		{
			ColliderObjectsManager.Instance.RegisterComponent(base.collider, this);
		}
		m_Colliders = GetComponentsInChildren<Collider>();
		// Fills the hit state before the first Move reads it.
		UpdateCollisions();
	}

	/// <summary>
	/// Turns the body first, then decides stability. The body is unstable when the target slope
	/// exceeds m_MaxRotation and any of these holds: edge detection is on, the body is upside down
	/// relative to gravity, or nothing lies within 1 unit along gravity. A deferred position runs
	/// last, with push-out.
	/// </summary>
	private void Update()
	{
		if (AllowUpdateRotation)
		{
			UpdateRotation();
		}
		if (Mathf.Abs(m_TargetSlope) > m_Slope.m_MaxRotation && (EnableEdgeDetection || Vector3.Dot(m_Transform.up, GravityDirection) > 0f || !Physics.Raycast(m_Transform.position, GravityDirection, 1f)))
		{
			m_IsStable = false;
		}
		else
		{
			m_IsStable = true;
		}
		if (m_ForceSetPosition)
		{
			m_ForceSetPosition = false;
			SetPosition(m_ForcedPosition);
		}
	}

	/// <summary>
	/// Editor drawing of every ray; it also fills in missing transforms, because Awake may not have
	/// run in the editor.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (m_FeetColliders != null)
		{
			foreach (RaycastCollider feetCollider in m_FeetColliders)
			{
				if (feetCollider.transform == null)
				{
					feetCollider.transform = base.transform;
				}
				feetCollider.DrawRayCast();
			}
		}
		if (m_HeadColliders != null)
		{
			foreach (RaycastCollider headCollider in m_HeadColliders)
			{
				if (headCollider.transform == null)
				{
					headCollider.transform = base.transform;
				}
				headCollider.DrawRayCast();
			}
		}
		if (m_SideColliders != null)
		{
			foreach (RaycastCollider sideCollider in m_SideColliders)
			{
				if (sideCollider.transform == null)
				{
					sideCollider.transform = base.transform;
				}
				sideCollider.DrawRayCast();
			}
		}
	}

	/// <summary>
	/// Turns about Z toward m_TargetUp by at most m_RotationSpeed times the frame time in degrees.
	/// With the default 0.25 and a frame time of 0.02, that is 0.005 degrees per frame.
	/// </summary>
	private void UpdateRotation()
	{
		float num = Vector3.Angle(m_Transform.up, m_TargetUp);
		if (num > 0f)
		{
			// rhs is the body's right in the XY plane; the sign of its dot with the target up gives
			// the turn direction, and 0 defaults to positive.
			Vector3 rhs = Vector3.Cross(Vector3.forward, m_Transform.up);
			float num2 = Mathf.Sign(Vector3.Dot(m_TargetUp, rhs));
			if (num2 == 0f)
			{
				num2 = 1f;
			}
			float num3 = Mathf.Min(num, m_Slope.m_RotationSpeed * RealFrameTime);
			// The velocity goes to world space before the turn and back after it, so the stored
			// local velocity keeps its world direction.
			m_Velocity = m_Transform.TransformVector(m_Velocity);
			m_Transform.Rotate(0f, 0f, num3 * num2);
			m_Velocity = m_Transform.InverseTransformVector(m_Velocity);
			// ActualSlope is measured against the direction opposite gravity and signed by the
			// side on which the target up lies.
			rhs = Vector3.Cross(Vector3.forward, -GravityDirection);
			num = Vector3.Angle(m_Transform.up, -GravityDirection);
			num2 = Mathf.Sign(Vector3.Dot(rhs, m_TargetUp));
			ActualSlope = num * num2;
		}
	}

	/// <summary>
	/// Moves the body by the impulse for one frame with no collision checks, then clears it.
	/// </summary>
	public void ApplyImpulse()
	{
		Vector3 b = ImpulseAddedVelocity * RealFrameTime;
		m_Transform.position += b;
		ImpulseAddedVelocity = Vector2.zero;
	}

	/// <summary>
	/// The velocity is body-local. The stages after moving run in a fixed order: hits are refreshed
	/// first because edge, slope and push-out all read them, and the edge check runs before the
	/// slope because the slope ignores the feet while on an edge.
	/// </summary>
	public void Move(Vector2 velocity)
	{
		if (!IsEnabled)
		{
			return;
		}
		// TransformVector also applies the transform's scale.
		velocity = m_Transform.TransformVector(velocity);
		if (AddedVelocity != Vector2.zero)
		{
			velocity += AddedVelocity;
			AddedVelocity = Vector2.zero;
		}
		if (ImpulseAddedVelocity != Vector2.zero)
		{
			// The dropped downward part is written back, so it stays dropped for the rest of this
			// call.
			if (IgnoreDownwardImpulse && ImpulseAddedVelocity.y < 0f)
			{
				ImpulseAddedVelocity = new Vector2(ImpulseAddedVelocity.x, 0f);
			}
			velocity += ImpulseAddedVelocity;
		}
		// Replaces the velocity along the body's right with a slide back. Example: a right
		// component of 3, back speed 5 and a dot of 0.7 give 3 - (3 + 3.5) = -3.5.
		if (!m_IsStable)
		{
			Vector3 rhs = Vector3.Cross(Vector3.forward, -GravityDirection);
			velocity += -(Vector3.Dot(velocity, m_Transform.right) + m_Slope.m_MaxSlopeReachedBackSpeed * Vector3.Dot(rhs, m_TargetUp)) * (Vector2)m_Transform.right;
		}
		if (ActuallyGrounded && !m_IsStable)
		{
			ApplyGravityTowardsFeet = false;
		}
		// In the air, gravity is applied once, or twice while a positive special modifier meets
		// upward motion. The second call makes rising slow down faster than falling speeds up.
		if (!ActuallyGrounded || ForceUngrounded)
		{
			ForceUngrounded = false;
			if (SpecialGravityModifier > 0f && Vector3.Dot(velocity, -GravityDirection) > 0f)
			{
				ApplyGravity(ref velocity);
			}
			ApplyGravity(ref velocity);
		}
		else if (!m_IsStable || ApplyGravityTowardsFeet || (ActuallyGrounded && m_IsStable))
		{
			ApplyGravity(ref velocity);
		}
		// A zero velocity skips the whole collision pass, so hits, edge and slope keep their
		// values from the last frame that moved.
		if (velocity != Vector2.zero)
		{
			PassThroughFeet = false;
			PassThroughHead = false;
			PassThroughSides = false;
			m_Displacement = velocity * RealFrameTime;
			m_VelocityWithImpulse = m_Transform.InverseTransformVector(velocity);
			// The impulse is removed before storing m_Velocity so it does not carry into later
			// frames.
			if (ImpulseAddedVelocity != Vector2.zero)
			{
				velocity -= ImpulseAddedVelocity;
			}
			m_Velocity = m_Transform.InverseTransformVector(velocity);
			CalculateDisplacementForCollisions();
			MoveController();
			UpdateCollisions();
			CheckForEdge();
			CalculateSlope();
			AdjustPositionForCollisions();
		}
		else
		{
			m_Velocity = m_Transform.InverseTransformVector(velocity);
		}
		ImpulseAddedVelocity = Vector2.zero;
	}

	public void SetPosition(Vector3 position)
	{
		SetPosition(position, true);
	}

	/// <summary>
	/// Moves the body directly and refreshes hits. With applyCollision false, any overlap is left
	/// in place.
	/// </summary>
	public void SetPosition(Vector3 position, bool applyCollision)
	{
		m_Transform.position = position;
		UpdateCollisions();
		if (applyCollision)
		{
			AdjustPositionForCollisions();
		}
	}

	private bool m_ForceSetPosition = false;
	private Vector3 m_ForcedPosition;

	/// <summary>
	/// Stored until the next Update, which applies it with push-out.
	/// </summary>
	public void SetPositionNextFrame( Vector3 position )
	{
		m_ForceSetPosition = true;
		m_ForcedPosition = position;
	}

	/// <summary>
	/// Does nothing when m_ApplyGravity is off. Example: strength 9.81 and a frame time of 0.02
	/// change the velocity by about 0.196 per frame.
	/// </summary>
	private void ApplyGravity(ref Vector2 velocity)
	{
		if (m_ApplyGravity)
		{
			if (ApplyGravityTowardsFeet || (ActuallyGrounded && m_IsStable))
			{
				velocity -= GravityStrength * (Vector2)m_Transform.up * RealFrameTime;
				return;
			}
			velocity += GravityStrength * (Vector2)GravityDirection * RealFrameTime;
		}
	}

	/// <summary>
	/// Casts from the pivot along the step and cuts the step at the first hit. The pass-through
	/// layer counts only while the body is moving down in local space. Each axis the cut changed is
	/// then backed off by that group's ray reach.
	/// </summary>
	private void CalculateDisplacementForCollisions()
	{
		int mask = BackgroundLayerMask | ((m_Velocity.y < 0f && IncludePassThrough && m_PassThroughLayer > 0) ? m_PassThroughLayerMask : 0);
		Physics.Raycast(m_Transform.position, m_Displacement.normalized, out m_TrajectoryHit, m_Displacement.magnitude, mask);
		if (m_TrajectoryHit.collider != null)
		{
			Vector3 b = m_Displacement;
			m_Displacement = (Vector2)(m_TrajectoryHit.point - m_Transform.position);
			// Only trigger colliders tagged "Enemy" skip the back-off; they still shorten the
			// step.
			if (!m_TrajectoryHit.collider.isTrigger || !m_TrajectoryHit.collider.CompareTag("Enemy"))
			{
				// Exact comparison: an axis the cut left unchanged keeps its full step and its
				// velocity.
				if (m_Displacement.x != b.x)
				{
					CalculateHorizontalDisplacementForCollisions();
				}
				if (m_Displacement.y != b.y)
				{
					CalculateVerticalDisplacementForCollisions();
				}
			}
		}
	}

	/// <summary>
	/// Backs the step off along the body's right by the longest side reach, against the motion, and
	/// stops local horizontal velocity. Example: a hit 2 units right with reach 0.6 leaves 1.4.
	/// </summary>
	private void CalculateHorizontalDisplacementForCollisions()
	{
		if (m_VelocityWithImpulse.x > 0f)
		{
			m_Displacement -= (Vector2)m_Transform.right * m_SideColliderLength;
		}
		else if (m_VelocityWithImpulse.x < 0f)
		{
			m_Displacement += (Vector2)m_Transform.right * m_SideColliderLength;
		}
		m_Velocity.x = 0f;
	}

	private void CalculateVerticalDisplacementForCollisions()
	{
		if (m_VelocityWithImpulse.y > 0f)
		{
			// A grounded body moving up is not backed off from the ceiling, but its vertical
			// velocity is still zeroed.
			if (!Grounded)
			{
				m_Displacement -= (Vector2)m_Transform.up * m_HeadColliderLength;
			}
		}
		else if (m_VelocityWithImpulse.y < 0f)
		{
			m_Displacement += (Vector2)m_Transform.up * m_FeetColliderLength;
		}
		m_Velocity.y = 0f;
	}

	/// <summary>
	/// Re-enables every ray group and casts sides before the vertical rays. Prioritary listeners
	/// are called before the others.
	/// </summary>
	public void UpdateCollisions()
	{
		m_CheckHead = true;
		m_CheckFeet = true;
		m_CheckLeft = true;
		m_CheckRight = true;
		UpdateHorizontalCollisions();
		UpdateVerticalCollisions();
		if (m_PrioritaryCollisionUpdatedListener != null)
		{
			m_PrioritaryCollisionUpdatedListener();
		}
		if (m_CollisionUpdatedListener != null)
		{
			m_CollisionUpdatedListener();
		}
	}

	/// <summary>
	/// Delegate.Combine allows the same listener twice, and it is then called twice;
	/// Delegate.Remove takes off one occurrence.
	/// </summary>
	public void RegisterCollisionListener(CollisionUpdatedEvent listener, bool prioritary)
	{
		if (!prioritary)
		{
			m_CollisionUpdatedListener = (CollisionUpdatedEvent)Delegate.Combine(m_CollisionUpdatedListener, listener);
		}
		else
		{
			m_PrioritaryCollisionUpdatedListener = (CollisionUpdatedEvent)Delegate.Combine(m_PrioritaryCollisionUpdatedListener, listener);
		}
	}

	public void RemoveCollisionListener(CollisionUpdatedEvent listener, bool prioritary)
	{
		if (!prioritary)
		{
			m_CollisionUpdatedListener = (CollisionUpdatedEvent)Delegate.Remove(m_CollisionUpdatedListener, listener);
		}
		else
		{
			m_PrioritaryCollisionUpdatedListener = (CollisionUpdatedEvent)Delegate.Remove(m_PrioritaryCollisionUpdatedListener, listener);
		}
	}

	/// <summary>
	/// Sphere-casts 6 units along +Z from 5 units behind the body and sorts each foreign hit point
	/// by where it lies. A point above the pivot within the head spread enables the head rays, and
	/// a point below within the feet spread enables the feet. A height within the side range
	/// enables the side on the hit's side.
	/// </summary>
	private void BasicSphereCheck()
	{
		int layerMask = BackgroundLayerMask;
		if (m_SpecialColliderLayer >= 0)
		{
			layerMask |= m_SpecialColliderLayerMask;
		}
		if (m_ClimableLayer >= 0)
		{
			layerMask |= m_ClimableLayerMask;
		}
		if (m_PassThroughLayer >= 0)
		{
			layerMask |= m_PassThroughLayerMask;
		}
		RaycastHit[] array = Physics.SphereCastAll(m_Transform.position - 5f * Vector3.forward, m_PhysicsSphereCheckRadius, Vector3.forward, 6f, layerMask);
		Vector3 vector = Vector3.zero;
		Vector3 lhs = Vector3.zero;
		float num = 0f;
		m_CheckHead = false;
		m_CheckFeet = false;
		m_CheckLeft = false;
		m_CheckRight = false;
		foreach (RaycastHit raycastHit in array)
		{
			if (CheckIfColliderIsChild(raycastHit.collider))
			{
				continue;
			}
			vector = raycastHit.point;
			lhs = vector - m_Transform.position;
			num = Vector3.Dot(m_Transform.right, lhs);
			if (Vector3.Dot(m_Transform.up, lhs) >= 0f)
			{
				if (num >= m_HeadSmallestOffset && num <= m_HeadLargestOffset)
				{
					m_CheckHead = true;
				}
			}
			else if (num >= m_FeetSmallestOffset && num <= m_FeetLargestOffset)
			{
				m_CheckFeet = true;
			}
			num = Vector3.Dot(m_Transform.up, lhs);
			if (num >= m_SideSmallestOffset && num <= m_SideLargestOffset)
			{
				if (Vector3.Dot(m_Transform.right, lhs) >= 0f)
				{
					m_CheckRight = true;
				}
				else
				{
					m_CheckLeft = true;
				}
			}
		}
	}

	private void UpdateHorizontalCollisions()
	{
		UpdateSideCollisions();
	}

	/// <summary>
	/// The previous grounded state is taken before the grounded flags are recomputed. Those flags
	/// must come first, because the feet rays are cast only while grounded.
	/// </summary>
	private void UpdateVerticalCollisions()
	{
		m_PreviousGrounded = ActuallyGrounded;
		m_IsGrounded = IsGrounded(m_GroundedLookAhead, true);
		m_IsGroundedExcludeClimbables = IsGrounded(m_GroundedLookAhead, false);
		UpdateHeadCollisions();
		UpdateFeetCollisions();
	}

	/// <summary>
	/// Casts the enabled side rays and empties the slots it skips or that hit this body.
	/// Special-layer hits only set m_HasHitSides. NumberOfSideCollisions counts hits on the facing
	/// side, and m_ForceSide keeps the push with the largest magnitude.
	/// </summary>
	private void UpdateSideCollisions()
	{
		m_HasHitSides = false;
		m_ForceSide = 0f;
		NumberOfSideCollisions = 0;
		TopColliderHit = -1;
		SidePassThrough = false;
		for (int i = 0; i < m_SideColliders.Length; i++)
		{
			RaycastHit raycastHit;
			if ((m_CheckLeft && m_SideColliders[i].direction == RC_Direction.LEFT) || (m_CheckRight && m_SideColliders[i].direction == RC_Direction.RIGHT))
			{
				if (!m_HeightReduced || m_SideColliders[i].offset.y <= m_IgnoreSideCollidersHigherThan)
				{
					int layerMask = BackgroundLayerMask;
					if (m_SpecialColliderLayer >= 0)
					{
						layerMask |= m_SpecialColliderLayerMask;
					}
					SideCollisions[i] = m_SideColliders[i].GetCollision(layerMask, SideColliderAdditionalDistance);
					if (SideCollisions[i].collider != null && CheckIfColliderIsChild(SideCollisions[i].collider))
					{
						SideCollisions[i] = m_EmptyHitInfo;
					}
					raycastHit = SideCollisions[i];
					if (raycastHit.collider != null)
					{
						m_HasHitSides = true;
						if (raycastHit.collider.gameObject.layer != m_SpecialColliderLayer)
						{
							if ((m_SideColliders[i].direction == RC_Direction.RIGHT && CurrentDirection == 1) || (m_SideColliders[i].direction == RC_Direction.LEFT && CurrentDirection == -1))
							{
								NumberOfSideCollisions++;
							}
							if (m_SideColliders[i] == m_HighestSideColliders[0])
							{
								TopColliderHit = 0;
								TopCollider = SideCollisions[i].collider;
							}
							else if (m_SideColliders[i] == m_HighestSideColliders[1])
							{
								TopColliderHit = 1;
								TopCollider = SideCollisions[i].collider;
							}
							// Penetration is the ray length minus the hit distance, floored at 0.
							// A hit can lie past the length when SideColliderAdditionalDistance is
							// set.
							float num = m_SideColliders[i].distance - raycastHit.distance;
							if (num < 0f)
							{
								num = 0f;
							}
							float num2 = Vector3.Dot(raycastHit.normal * num, m_Transform.right);
							if (Mathf.Abs(num2) > Mathf.Abs(m_ForceSide))
							{
								m_ForceSide = num2;
							}
						}
					}
					else if (m_PassThroughLayer > 0 && m_SideColliders[i].IsColliding(m_PassThroughLayerMask))
					{
						IncludePassThrough = false;
						SidePassThrough = true;
					}
					continue;
				}
			}
			m_SideCollisions[i] = m_EmptyHitInfo;
		}
	}

	/// <summary>
	/// Like the side pass, but along the body's up. The head force keeps the push with the largest
	/// magnitude, and special-layer hits only set m_HasHitHead.
	/// </summary>
	private void UpdateHeadCollisions()
	{
		m_HasHitHead = false;
		m_ForceHead = 0f;
		for (int i = 0; i < m_HeadColliders.Length; i++)
		{
			RaycastHit raycastHit;
			if (m_CheckHead)
			{
				int layerMask = BackgroundLayerMask;
				if (m_SpecialColliderLayer >= 0)
				{
					layerMask |= m_SpecialColliderLayerMask;
				}
				m_HeadCollisions[i] = m_HeadColliders[i].GetCollision(layerMask);
				if (m_HeadCollisions[i].collider != null && CheckIfColliderIsChild(m_HeadCollisions[i].collider))
				{
					m_HeadCollisions[i] = m_EmptyHitInfo;
				}
				raycastHit = m_HeadCollisions[i];
				if (!(raycastHit.collider != null))
				{
					continue;
				}
				m_HasHitHead = true;
				if (raycastHit.collider.gameObject.layer == m_SpecialColliderLayer)
				{
					continue;
				}
				float num = m_HeadColliders[i].distance - raycastHit.distance;
				if (num < 0f)
				{
					num = 0f;
				}
				float num2 = Vector3.Dot(raycastHit.normal * num, m_Transform.up);
				if (Mathf.Abs(num2) > Mathf.Abs(m_ForceHead))
				{
					m_ForceHead = num2;
				}
			}
			else
			{
				m_HeadCollisions[i] = m_EmptyHitInfo;
			}
		}
	}

	/// <summary>
	/// Casts the feet rays only while grounded, falling back to the climbable layer when the solid
	/// cast misses. The feet force keeps the largest positive push along up. The slope comes from
	/// the first hitting foot's normal, or, once a second foot hits, from the mean angle between
	/// consecutive hitting feet.
	/// </summary>
	private void UpdateFeetCollisions()
	{
		m_HasHitFeet = false;
		m_ForceFeet = 0f;
		NumberOfGroundedFeet = 0;
		m_FootHitIndex = -1;
		float num = -1f;
		float num2 = 0f;
		int num3 = -1;
		m_SlopeValue = 0f;
		for (int i = 0; i < m_FeetColliders.Length; i++)
		{
			RaycastHit raycastHit;
			if (m_IsGrounded && m_CheckFeet)
			{
				int layerMask = BackgroundLayerMask | ((m_PassThroughLayer > 0 && IncludePassThrough) ? m_PassThroughLayerMask : 0);
				if (m_SpecialColliderLayer >= 0)
				{
					layerMask |= m_SpecialColliderLayerMask;
				}
				m_FeetCollisions[i] = m_FeetColliders[i].GetCollision(layerMask, m_Slope.m_SlopeLookAhead);
				if (m_ClimableLayer > 0)
				{
					m_LadderCollisions[i] = m_FeetColliders[i].GetCollision(m_ClimableLayerMask, m_Slope.m_SlopeLookAhead);
					if (m_FeetCollisions[i].collider == null)
					{
						m_FeetCollisions[i] = m_LadderCollisions[i];
					}
				}
				if (m_FeetCollisions[i].collider != null && CheckIfColliderIsChild(m_FeetCollisions[i].collider))
				{
					m_FeetCollisions[i] = m_EmptyHitInfo;
				}
				raycastHit = m_FeetCollisions[i];
				if (!(raycastHit.collider != null))
				{
					continue;
				}
				m_HasHitFeet = true;
				if (raycastHit.collider.gameObject.layer == m_SpecialColliderLayer)
				{
					continue;
				}
				float num4 = m_FeetColliders[i].distance - raycastHit.distance;
				if (num4 < 0f)
				{
					num4 = 0f;
				}
				float num5 = Vector3.Dot(raycastHit.normal * num4, m_Transform.up);
				if (num5 > m_ForceFeet)
				{
					m_ForceFeet = num5;
				}
				NumberOfGroundedFeet++;
				m_FootHitIndex = i;
				// A negative num marks the first hitting foot; its normal angle is negated when
				// the normal leans to the body's right.
				if (num < 0f)
				{
					num = m_FeetCollisions[i].distance;
					num2 = m_FeetColliders[i].offset.x;
					if (num3 != -1)
					{
						continue;
					}
					num3 = 0;
					m_SlopeValue = Vector3.Angle(m_FeetCollisions[i].normal, m_Transform.up);
					if (Vector3.Dot(m_FeetCollisions[i].normal, m_Transform.right) > 0f)
					{
						m_SlopeValue *= -1f;
					}
				}
				else
				{
					// The second hitting foot throws away the normal-based value.
					if (num3 == 0)
					{
						m_SlopeValue = 0f;
					}
					// Angle between consecutive hit points, converted to degrees. Feet at x -0.3
					// and 0.3 hitting at 0.5 and 0.4 give atan(0.1 / 0.6), about 9.46.
					m_SlopeValue += Mathf.Atan((num - m_FeetCollisions[i].distance) / (m_FeetColliders[i].offset.x - num2)) * 57.29578f;
					num3++;
					num = m_FeetCollisions[i].distance;
					num2 = m_FeetColliders[i].offset.x;
				}
			}
			else
			{
				m_FeetCollisions[i] = m_EmptyHitInfo;
				m_LadderCollisions[i] = m_EmptyHitInfo;
			}
		}
		if (num3 > 0)
		{
			m_SlopeValue /= num3;
		}
	}

	/// <summary>
	/// Runs only when the feet hit, no side hits, and edge detection is on. A target slope between
	/// 80 and 280 counts as an edge at once. Otherwise the code probes ahead; an edge is found when
	/// the probe meets no wall and the ground below is missing or is a different object from the
	/// foot's. If nothing is found ahead, it probes behind the same way.
	/// </summary>
	private void CheckForEdge()
	{
		OnEdge = false;
		ActualLedgeHeight = m_Slope.m_LedgeHeight;
		if (!m_HasHitFeet || m_HasHitSides || !EnableEdgeDetection)
		{
			return;
		}
		bool flag = false;
		bool flag2 = false;
		if (m_TargetSlope > 80f && m_TargetSlope < 280f)
		{
			flag = true;
		}
		else
		{
			RaycastHit hitInfo;
			Vector3 vector = -GravityDirection;
			if (ApplyGravityTowardsFeet)
			{
				vector = m_Transform.up;
			}
			// Despite its name, this points along the ground's right: for an up of (0,1,0) it is
			// (1,0,0).
			Vector3 up = Vector3.Cross(vector, Vector3.forward);
			// Extra length for the downward probe, so it still reaches a sloped floor. Feet
			// distance 0.5, ledge distance 1 and slope 30 give 0.4 + 0.577; with ledge height 1
			// the probe is about 1.98 long.
			float num = m_FeetColliders[0].distance - 0.1f + Mathf.Abs(m_Slope.m_LedgeDistance * Mathf.Tan(m_SlopeValue * ((float)Math.PI / 180f)));
			bool flag3 = Physics.Raycast(m_Transform.position, up * CurrentDirection, out hitInfo, m_Slope.m_LedgeDistance, BackgroundLayerMask);
			bool flag4 = Physics.Raycast(m_Transform.position + up * CurrentDirection * m_Slope.m_LedgeDistance, -vector, out hitInfo, m_Slope.m_LedgeHeight + num, BackgroundLayerMask | ((m_PassThroughLayer > 0) ? m_PassThroughLayerMask : 0));
			bool flag5 = false;
			if (flag4)
			{
				// A hit tagged "Enemy", or no valid foot index, counts as the same ground and so
				// as no edge.
				if (!hitInfo.collider.CompareTag("Enemy") && m_FootHitIndex != -1)
				{
					flag5 = hitInfo.collider.gameObject == m_FeetCollisions[m_FootHitIndex].collider.gameObject;
				}
				else
				{
					flag5 = true;
				}
				ActualLedgeHeight = hitInfo.distance;
			}
			flag = !flag3 && (!flag4 || !flag5);
			if (!flag)
			{
				bool flag6 = Physics.Raycast(m_Transform.position, -up * CurrentDirection, out hitInfo, m_Slope.m_LedgeDistance, BackgroundLayerMask);
				bool flag7 = Physics.Raycast(m_Transform.position - up * CurrentDirection * m_Slope.m_LedgeDistance, -vector, out hitInfo, m_Slope.m_LedgeHeight + num, BackgroundLayerMask | ((m_PassThroughLayer > 0) ? m_PassThroughLayerMask : 0));
				if (flag7)
				{
					if (!hitInfo.collider.CompareTag("Enemy") && m_FootHitIndex != -1)
					{
						flag5 = hitInfo.collider.gameObject == m_FeetCollisions[m_FootHitIndex].collider.gameObject;
					}
					else
					{
						flag5 = true;
					}
				}
				flag2 = !flag6 && (!flag7 || !flag5);
			}
		}
		if (flag || flag2)
		{
			OnEdge = true;
		}
	}

	/// <summary>
	/// ActualVelocity comes from the real position change, measured before the push-out.
	/// </summary>
	private void MoveController()
	{
		m_PreviousPosition = m_Transform.position;
		m_Transform.position += (Vector3)m_Displacement;
		ActualVelocity = (m_Transform.position - m_PreviousPosition) / RealFrameTime;
	}

	/// <summary>
	/// Horizontal push first, then vertical; a feet push replaces a head push because it is
	/// assigned later.
	/// </summary>
	private void AdjustPositionForCollisions()
	{
		m_Adjustment = Vector2.zero;
		AdjustHorizontal();
		AdjustVertical();
		m_Transform.position += m_Transform.rotation * (Vector3)m_Adjustment;
	}

	/// <summary>
	/// Pushes only when the side force opposes the motion or there is no horizontal motion. Local x
	/// velocity is zeroed unless the impulse reversed its direction.
	/// </summary>
	private void AdjustHorizontal()
	{
		if (m_HasHitSides && !PassThroughSides && m_ForceSide != 0f && (m_VelocityWithImpulse.x == 0f || Mathf.Sign(m_ForceSide) == (0f - Mathf.Sign(m_VelocityWithImpulse.x))))
		{
			m_Adjustment.x = m_ForceSide;
			if (m_Velocity.x == m_VelocityWithImpulse.x || Mathf.Sign(m_Velocity.x) == Mathf.Sign(m_VelocityWithImpulse.x))
			{
				m_Velocity.x = 0f;
			}
		}
	}

	/// <summary>
	/// A head push needs the feet to be clear. The feet force is never negative, so it applies only
	/// while the impulse-free vertical velocity is zero or downward.
	/// </summary>
	private void AdjustVertical()
	{
		if (m_HasHitHead && !m_HasHitFeet && !PassThroughHead && m_ForceHead != 0f && (m_VelocityWithImpulse.y == 0f || Mathf.Sign(m_ForceHead) == (0f - Mathf.Sign(m_VelocityWithImpulse.y))))
		{
			m_Adjustment.y = m_ForceHead;
			m_Velocity.y = 0f;
		}
		if (m_HasHitFeet && !PassThroughFeet && m_ForceFeet != 0f && (m_Velocity.y == 0.0 || Mathf.Sign(m_ForceFeet) == (0f - Mathf.Sign(m_Velocity.y))))
		{
			m_Adjustment.y = m_ForceFeet;
			m_Velocity.y = 0f;
		}
	}

	/// <summary>
	/// Grounded and not on an edge: target up is the mean of the feet normals within 70 degrees of
	/// the body's up, with "Enemy" hits left out. Otherwise, walls on the facing side that
	/// CollisionManager reports as facing up set target up perpendicular to their mean normal. With
	/// nothing qualifying, it resets to the direction opposite gravity and a slope of 0.
	/// </summary>
	private void CalculateSlope()
	{
		Vector3 vector = Vector3.zero;
		Vector3 lhs = -GravityDirection;
		int num = 0;
		if (m_Slope.m_AllowSlopes)
		{
			if (m_HasHitFeet && (!EnableEdgeDetection || !OnEdge))
			{
				Vector3 lhs2 = Vector3.zero;
				for (int i = 0; i < FeetCollisions.Length; i++)
				{
					if (FeetCollisions[i].collider != null && !FeetCollisions[i].collider.CompareTag("Enemy") && Vector3.Angle(FeetCollisions[i].normal, m_Transform.up) < 70f)
					{
						num++;
						lhs2 += FeetCollisions[i].normal;
					}
				}
				if (num != 0)
				{
					m_TargetUp = lhs2 / num;
				}
			}
			else
			{
				if (m_HasHitSides)
				{
					Vector3 lhs3 = Vector3.zero;
					for (int j = 0; j < m_SideCollisions.Length; j++)
					{
						if (m_SideCollisions[j].collider != null && !SideCollisions[j].collider.CompareTag("Enemy") && ((m_SideColliders[j].direction == RC_Direction.RIGHT && CurrentDirection == 1) || (m_SideColliders[j].direction == RC_Direction.LEFT && CurrentDirection == -1)))
						{
							num++;
							lhs3 += m_SideCollisions[j].normal;
						}
					}
					if (num != 0)
					{
						lhs3 /= num;
						// A wall on the right with normal (-1,0,0) gives vector (1,0,0) and a
						// target up of (0,1,0).
						vector = -CurrentDirection * lhs3;
						if ((CurrentDirection == 1 && m_CollisionManager.RightWallFacesUp) || (CurrentDirection == -1 && m_CollisionManager.LeftWallFacesUp))
						{
							m_TargetUp = Vector3.Cross(Vector3.forward, vector);
						}
						else
						{
							num = 0;
						}
					}
				}
			}
		}
		if (num != 0)
		{
			vector = Vector3.Cross(Vector3.forward, lhs);
			float num2 = Vector3.Angle(m_TargetUp, lhs);
			float num3 = Mathf.Sign(Vector3.Dot(vector, m_TargetUp));
			m_TargetSlope = num2 * num3;
		}
		else
		{
			m_TargetUp = lhs;
			m_TargetSlope = 0f;
		}
	}

	/// <summary>
	/// Casts along the last step to report triggers entered, then from the new position back to the
	/// old one to report triggers left. A trigger crossed completely gets both calls.
	/// </summary>
	private void CheckForTriggers()
	{
		Vector3 vector = m_Transform.position - m_PreviousPosition;
		float maxDistance = vector.magnitude;
		vector.Normalize();
		RaycastHit[] array = Physics.RaycastAll(m_PreviousPosition, vector, maxDistance, m_HeroTriggerLayerMask);
		foreach (RaycastHit raycastHit in array)
		{
			ColliderObjectsManager.Instance.GetColliderComponent<HeroTrigger>(raycastHit.collider).EnterTrigger(this);
		}
		array = Physics.RaycastAll(m_Transform.position, -vector, maxDistance, m_HeroTriggerLayerMask);
		foreach (RaycastHit raycastHit2 in array)
		{
			ColliderObjectsManager.Instance.GetColliderComponent<HeroTrigger>(raycastHit2.collider).ExitTrigger(this);
		}
	}

	/// <summary>
	/// Returns true on the first feet ray that touches the mask within the extra length.
	/// Pass-through ground counts only while the body is not moving up.
	/// </summary>
	public bool IsGrounded(float offset, bool includeClimables)
	{
		if (!IgnoreFeetCollisions)
		{
			int mask = BackgroundLayerMask | ((IncludePassThrough && m_Velocity.y <= 0f) ? m_PassThroughLayerMask : 0) | ((m_ClimableLayer > 0 && includeClimables) ? m_ClimableLayerMask : 0);
			if (m_SpecialColliderLayer >= 0)
			{
				mask |= m_SpecialColliderLayerMask;
			}
			foreach (RaycastCollider raycastCollider in m_FeetColliders)
			{
				if (raycastCollider.IsColliding(mask, offset))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Mirrors every ray offset in x, swaps the left and right side directions and the highest-side
	/// entries, and mirrors the ledge hang offset; calling it twice restores the original layout.
	/// </summary>
	public void SwitchColliders()
	{
		foreach (RaycastCollider raycastCollider in m_HeadColliders)
		{
			raycastCollider.offset = new Vector3(raycastCollider.offset.x * -1f, raycastCollider.offset.y, raycastCollider.offset.z);
		}
		foreach (RaycastCollider raycastCollider2 in m_FeetColliders)
		{
			raycastCollider2.offset = new Vector3(raycastCollider2.offset.x * -1f, raycastCollider2.offset.y, raycastCollider2.offset.z);
		}
		foreach (RaycastCollider raycastCollider3 in m_SideColliders)
		{
			raycastCollider3.offset = new Vector3(raycastCollider3.offset.x * -1f, raycastCollider3.offset.y, raycastCollider3.offset.z);
			if (raycastCollider3.direction == RC_Direction.LEFT)
			{
				raycastCollider3.direction = RC_Direction.RIGHT;
			}
			else if (raycastCollider3.direction == RC_Direction.RIGHT)
			{
				raycastCollider3.direction = RC_Direction.LEFT;
			}
		}
		RaycastCollider raycastCollider4 = m_HighestSideColliders[0];
		m_HighestSideColliders[0] = m_HighestSideColliders[1];
		m_HighestSideColliders[1] = raycastCollider4;
		if (m_LedgeHangOffset != Vector3.zero)
		{
			m_LedgeHangOffset.x *= -1f;
		}
	}

	/// <summary>
	/// Reducing divides each head ray's distance and lowers its offset by half the new distance;
	/// restoring reverses the steps. Example: distance 1 with multiplier 2 becomes 0.5 at offset
	/// -0.25, and restoring returns offset +0.25 and distance 1.
	/// </summary>
	public void ChangeColliderHeights(float heightMultiplier, float ignoredHeight, bool reduceHeight)
	{
		foreach (RaycastCollider headCollider in m_HeadColliders)
		{
			if (reduceHeight)
			{
				headCollider.distance = headCollider.distance / heightMultiplier;
				headCollider.offset.y -= headCollider.distance * 0.5f;
			}
			else
			{
				headCollider.offset.y += headCollider.distance * 0.5f;
				headCollider.distance *= heightMultiplier;
			}
		}
		m_HeightReduced = reduceHeight;
		CrouchHeightMultiplier = heightMultiplier;
		m_IgnoreSideCollidersHigherThan = ignoredHeight;
	}

	public void StopMovement()
	{
		m_Velocity = Vector2.zero;
	}

	public void StopVerticalMovement()
	{
		m_Velocity.y = 0f;
	}

	public void Reset()
	{
		if (m_GravityFieldManager != null)
		{
			m_GravityFieldManager.ForceExitGravityFields(this);
		}
	}

	/// <summary>
	/// Linear search of the colliders cached in Start.
	/// </summary>
	public bool CheckIfColliderIsChild(Collider otherCollider)
	{
		foreach (Collider collider in m_Colliders)
		{
			if (collider == otherCollider)
			{
				return true;
			}
		}
		return false;
	}
}

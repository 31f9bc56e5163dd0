using UnityEngine;

/// <summary>
/// Handles character collision detection.
/// </summary>
public class CollisionManager : MonoBehaviour
{

	/// <summary>
	/// The length of the "extra side" ray that allows a stompable enemy to be detected when the player jumps off its head.
	/// </summary>
	public float m_EnemySideDetectionLength = 0.5f;

	/// <summary>
	/// The squash death threshold which disables squash death when player is "mostly not squashed".
	/// </summary>
	public float m_SquashDeathThreshold;

	/// <summary>
	/// Parts of a dragable left of the player.
	/// </summary>
	public Draggable LeftDraggable { get; protected set; }

	/// <summary>
	/// Parts of a dragable right of the player.
	/// </summary>
	public Draggable RightDraggable { get; protected set; }

	/// <summary>
	/// The distance of the draggable collider from the character centre.
	/// </summary>
	public float DraggableColliderLength { get; protected set; }

    #region BEGIN_KGF_3DPLAT_DLL_MODIF
	/// <summary>
	/// True if there is collision on the left.
	/// </summary>
	public bool CollidesWithLeft { get; protected set; }

	/// <summary>
	/// True if there is collision on the right.
	/// </summary>
	public bool CollidesWithRight { get; protected set; }

    /// <summary>
	/// Gets a value indicating whether the wall on the left faces up 
	/// and therefore collides with both side and feet raycast collison colliders
	/// </summary>
	/// <value><c>true</c> if left wall faces up; otherwise, <c>false</c>.</value>
	public bool LeftWallFacesUp { get; protected set; }

	/// <summary>
	/// Gets a value indicating whether the wall on the right faces up 
	/// and therefore collides with both side and feet raycast collison colliders
	/// </summary>
	/// <value><c>true</c> if right wall faces up; otherwise, <c>false</c>.</value>
	public bool RightWallFacesUp { get; protected set; }

	/// <summary>
	/// Reference to the right slide hang enabler.
	/// </summary>
	public SlideHangEnabler RightSlideHangEnabler { get; protected set; }

	/// <summary>
	/// Reference to the left slide hang enabler.
	/// </summary>
	public SlideHangEnabler LeftSlideHangEnabler { get; protected set; }

	/// <summary>
	/// Reference to an enemy below the player.
	/// </summary>
	public PlayerCollisionManager FeetEnemy { get; protected set; }

	/// <summary>
	/// Reference to an enemy to the left of the player.
	/// </summary>
	public PlayerCollisionManager LeftEnemy { get; protected set; }

	/// <summary>
	/// Reference to an enemy to the right of the player.
	/// </summary>
	public PlayerCollisionManager RightEnemy { get; protected set; }

	/// <summary>
	/// Reference to an enemy in front of the player.
	/// </summary>
	public PlayerCollisionManager ForwardsEnemy { get; protected set; }

	/// <summary>
	/// Reference to an enemy in above the player.
	/// </summary>
	public PlayerCollisionManager HeadEnemy { get; protected set; }

	/// <summary>
	/// Gets the feet platform.
	/// </summary>
	public Platform FeetPlatform { get; protected set; }

	/// <summary>
	/// Gets the left platform.
	/// </summary>
	public Platform LeftPlatform { get; protected set; }

	/// <summary>
	/// Gets the right platform.
	/// </summary>
	public Platform RightPlatform { get; protected set; }

	/// <summary>
	/// Gets the head platform.
	/// </summary>
	public Platform HeadPlatform { get; protected set; }

	/// <summary>
	/// Gets the rope.
	/// </summary>
	public Platform Rope { get; protected set; }

	/// <summary>
	/// Gets the ladder.
	/// </summary>
	public Platform Ladder { get; protected set; }

	/// <summary>
	/// Reference to a player collider on the left.
	/// </summary>
	public Collider LeftPlayer {get; protected set;}
	
	/// <summary>
	/// Reference to a player collider on the right.
	/// </summary>
	public Collider RightPlayer {get; protected set;}
	
	/// <summary>
	/// Reference to a player collider above.
	/// </summary>
	public Collider HeadPlayer {get; protected set;}
	
	/// <summary>
	/// Reference to a player collider below.
	/// </summary>
	public Collider FeetPlayer { get; protected set; }

	/// <summary>
	/// Gets the left collider.
	/// </summary>
	public Collider LeftCollider {get; protected set;}
	
	/// <summary>
	/// Gets the right collider.
	/// </summary>
	public Collider RightCollider {get; protected set;}
	
	/// <summary>
	/// Gets the head collider.
	/// </summary>
	public Collider HeadCollider {get; protected set;}
	
	/// <summary>
	/// Gets the feet collider.
	/// </summary>
	public Collider FeetCollider {get; protected set;}
	
	/// <summary>
	/// Gets the right collision point.
	/// </summary>
	public Vector3 RightCollisionPoint { get; protected set; }

	/// <summary>
	/// Gets the left collision point.
	/// </summary>
	public Vector3 LeftCollisionPoint { get; protected set; }

    /// <summary>
    /// True if there is a collision directly in front of the player.
    /// </summary>
    public bool ForwardsCollision { get; protected set; }

	/// <summary>
	/// True if the character must crouch.
	/// </summary>
	public bool ForceCrouch { get; protected set; }

	/// <summary>
	/// True is the character is squashed at that moment.
	/// </summary>
	public bool Squashed { get; protected set; }

	/// <summary>
	/// A reference to an extra side raycast collider (this is used for enemy detection inside the feet collision handler).
	/// </summary>
	private RaycastCollider m_ExtraSideCollider;

	/// <summary>
	/// Gets a value indicating if the player needs to be killed due to squashing.
	/// </summary>
	public bool SquashDeath { get; set; }

	/// <summary>
	/// A reference to the character controller.
	/// </summary>
	private NewRaycastCharacterController m_Controller;

	#region KGF_DLL_MODIF
	private ColliderObjectsManager m_ColliderObjectsManager;
	#endregion KGF_DLL_MODIF

	/// <summary>
	/// The cached transform.
	/// </summary>
	private Transform m_Transform;

	/// <summary>
	/// A reference to the character health.
	/// </summary>
	private NewSimpleHealth m_Health;

	/// <summary>
	/// A reference to the character state manager.
	/// </summary>
	private ControllerStateManager m_StateManager;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{		
		m_Controller = GetComponent<NewRaycastCharacterController>();
		// All four handlers run from this callback after each controller collision update, not
		// from Update.
		m_Controller.RegisterCollisionListener(UpdatedCollisionEvent, true);
	    m_ColliderObjectsManager = ColliderObjectsManager.Instance;
	    m_ExtraSideCollider = new RaycastCollider();
	    m_ExtraSideCollider.transform = transform;
	    // The extra enemy ray copies the first feet ray, and CheckForEnemyExtraDistance later
	    // changes only its x offset.
	    if (m_Controller.m_FeetColliders.Length >= 1) {
	        m_ExtraSideCollider.direction = m_Controller.m_FeetColliders[0].direction;
            m_ExtraSideCollider.offset = m_Controller.m_FeetColliders[0].offset;
            m_ExtraSideCollider.distance = m_Controller.m_FeetColliders[0].distance;
        }
		m_Transform = transform;
		m_Health = GetComponent<NewSimpleHealth>();
		m_StateManager = GetComponent<ControllerStateManager>();
	}

	/// <summary>
	/// Callback invoked when the controller's collider updates.
	/// Handles the collision event.
	/// Clients may either check for the controller's updated collider
	/// in their "Update()" methods or implement a "Listener" doing the
	/// work in "UpdatedCollisionEvent()".
	/// </summary>
	private void UpdatedCollisionEvent()
	{
		// Order matters here: SquashedDeath reads the collider results that the three handlers
		// have just set.
		SideCollisionHandler();
		HeadCollisionHandler();
		FeetCollisionHandler();
		SquashedDeath();
	}

	/// <summary>
	/// Handle side collisions.
	/// </summary>
	private void SideCollisionHandler()
	{
		// Every result is cleared each pass, so a side with no hit reads null or false. LeftPlayer
		// and RightPlayer are left as they were.
		LeftDraggable = null;
		LeftEnemy = null;
		LeftPlatform = null;
		LeftCollider = null;

		RightDraggable = null;
		RightEnemy = null;
		RightPlatform = null;
		RightCollider = null;

	    CollidesWithLeft = false;
		CollidesWithRight = false;
	    ForwardsCollision = false;
		ForwardsEnemy = null;

	    LeftWallFacesUp = false;
		RightWallFacesUp = false;

        RaycastHit hit;
		RaycastCollider raycast;

		Vector3 leftAverageNormal = Vector3.zero;
		Vector3 rightAverageNormal = Vector3.zero;

        int numberOfLeftNormals = 0;
		int numberOfRightNormals = 0;

	    bool passThroughSides = false;

		for (int i = 0; i < m_Controller.SideCollisions.Length; i++) 
		{
            hit = m_Controller.SideCollisions[i];
			
			if (hit.collider != null) 
			{
			    if (!passThroughSides) {
			        if (hit.collider.CompareTag("Enemy")
			            || Vector3.Dot(-m_Transform.right * Mathf.Sign(m_Controller.VelocityWithImpulse.x), hit.normal) >= Mathf.Cos(70f * Mathf.Deg2Rad)) {
			            // A single qualifying hit is enough to leave PassThroughSides unchanged.
			            passThroughSides = true;
			        }
			    }
			
				raycast = m_Controller.m_SideColliders[i];
			
				if (raycast.direction == RC_Direction.LEFT) 
				{
					if (hit.collider.CompareTag("Platform") || hit.collider.CompareTag("PlatformCollider")) 
					{
                        LeftPlatform = m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider);
					} 
					else if (hit.collider.CompareTag("Enemy") || hit.collider.CompareTag("Spikes")) 
					{
                        LeftEnemy = m_ColliderObjectsManager.GetColliderComponent<PlayerCollisionManager>(hit.collider);
					} 
					else if (hit.collider.CompareTag("Draggable")) 
					{
                        LeftDraggable = m_ColliderObjectsManager.GetColliderComponent<Draggable>(hit.collider);
					    // This is the reach of the ray that hit, measured as offset.x plus ray
					    // distance.
					    DraggableColliderLength = m_Controller.m_SideColliders[i].offset.x 
                            + m_Controller.m_SideColliders[i].distance;
					} 
					else if (hit.collider.CompareTag("Player")) 
					{
						LeftPlayer = hit.collider;
					}
	                // A hit is counted as forward only on the side the character faces, with -1
	                // meaning left.
	                if (m_Controller.CurrentDirection == -1) {
	                    ForwardsCollision = true;
	                    if (LeftEnemy != null && LeftEnemy.CompareTag("Enemy")) {
	                        ForwardsEnemy = LeftEnemy;
	                    }
	                }
					
					LeftCollider = hit.collider;
					LeftCollisionPoint = hit.point;
					
					CollidesWithLeft = true;
			        // This is assigned on every hit, so the last hitting ray wins and the value
			        // may be null.
			        LeftSlideHangEnabler = m_ColliderObjectsManager.GetColliderComponent<SlideHangEnabler>(hit.collider);
					
					numberOfLeftNormals ++;
					leftAverageNormal += hit.normal;
				}
				else if (raycast.direction == RC_Direction.RIGHT) 
				{
					if (hit.collider.CompareTag("Platform") || hit.collider.CompareTag("PlatformCollider")) 
					{
                        RightPlatform = m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider);
					} 
					else if (hit.collider.CompareTag("Enemy") || hit.collider.CompareTag("Spikes")) 
					{
                        RightEnemy = m_ColliderObjectsManager.GetColliderComponent<PlayerCollisionManager>(hit.collider);
					} 
					else if (hit.collider.CompareTag("Draggable")) 
					{
                        RightDraggable = m_ColliderObjectsManager.GetColliderComponent<Draggable>(hit.collider);
                        DraggableColliderLength = m_Controller.m_SideColliders[i].offset.x 
                            + m_Controller.m_SideColliders[i].distance;
					} 
					else if (hit.collider.CompareTag("Player")) 
					{
						RightPlayer = hit.collider;
					}
	                if (m_Controller.CurrentDirection == 1) {
	                    ForwardsCollision = true;
	                    if (RightEnemy != null && RightEnemy.CompareTag("Enemy")) {
	                        ForwardsEnemy = RightEnemy;
	                    }
	                }
					
					RightCollider = hit.collider;
					RightCollisionPoint = hit.point;
					
					CollidesWithRight = true;
			        RightSlideHangEnabler = m_ColliderObjectsManager.GetColliderComponent<SlideHangEnabler>(hit.collider);
					
					numberOfRightNormals ++;
					rightAverageNormal += hit.normal;
				}
			}
		}
        if (numberOfLeftNormals != 0) 
        {
            // The normals are averaged over the rays that hit, and the average is then compared
            // with gravity.
            leftAverageNormal /= numberOfLeftNormals;
            if (Vector3.Dot(leftAverageNormal, m_Controller.GravityDirection) <= Mathf.Cos(5f)) 
            {
                LeftWallFacesUp = true;
            }
        }
        if (numberOfRightNormals != 0) 
        {
            rightAverageNormal /= numberOfRightNormals;
            if (Vector3.Dot(rightAverageNormal, m_Controller.GravityDirection) <= Mathf.Cos(5f)) 
            {
                RightWallFacesUp = true;
            }
        }
		// The controller is only set to pass through when no ray qualified. Otherwise it is left
		// as it was.
		if(!passThroughSides) m_Controller.PassThroughSides = true;
	}
    #endregion KGF_3DPLAT_DLL_MODIF

	/// <summary>
	/// Handle any head collisions.
	/// </summary>
	private void HeadCollisionHandler()
	{
		HeadEnemy = null;
		HeadPlatform = null;
		HeadPlayer = null;
		HeadCollider = null;
		
		// When several rays hit, the last one in the array decides each result.
		foreach(RaycastHit hit in m_Controller.HeadCollisions)
		{
			if(hit.collider != null)
			{
			    if (hit.collider.CompareTag("Platform") || hit.collider.CompareTag("PlatformCollider")) 
				{
                    HeadPlatform = m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider);
				} 
				else if (hit.collider.CompareTag("Enemy") || hit.collider.CompareTag("Spikes")) 
				{
                    HeadEnemy = m_ColliderObjectsManager.GetColliderComponent<PlayerCollisionManager>(hit.collider);
				} 
				else if (hit.collider.CompareTag("Player")) 
				{
					HeadPlayer = hit.collider;
				}
				
				HeadCollider = hit.collider;
			}
		}
	}

	/// <summary>
	/// Feet collision handler.
	/// </summary>
	private void FeetCollisionHandler()
	{
		FeetEnemy = null;
		FeetPlatform = null;
		FeetPlayer = null;
		FeetCollider = null;
		
		Rope = null;
		Ladder = null;

		foreach(RaycastHit hit in m_Controller.FeetCollisions)
		{
			if(hit.collider != null) 
			{
			    if (hit.collider.CompareTag("Platform") || hit.collider.CompareTag("PlatformCollider")) 
				{
                    FeetPlatform = m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider);
				} 
				else if (hit.collider.CompareTag("Enemy") || hit.collider.CompareTag("Spikes")) 
				{
                    FeetEnemy = m_ColliderObjectsManager.GetColliderComponent<PlayerCollisionManager>(hit.collider);
				} 
				else if (hit.collider.CompareTag("Player")) 
				{
					FeetPlayer = hit.collider;
				}
				
				FeetCollider = hit.collider;
			}
		}
		
		foreach(RaycastHit hit in m_Controller.LadderCollisions)
		{
			if(hit.collider != null) 
			{
				if(hit.collider.CompareTag("Platform") || hit.collider.CompareTag("PlatformCollider")) 
				{
                    Platform platform = m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider);
					
					// Rope and ladder come only from LadderCollisions, kept apart from the feet
					// results.
					if(platform is Rope)
					{
						Rope = platform;
					}
					else if(platform is Ladder)
					{						
						Ladder = platform;
					}
				}
			}
		}
		
		if(FeetPlatform != null)
		{
			// A rope or a mid-ladder does not hold the character up, but a ladder's top step stays
			// solid.
			if(FeetPlatform == Rope || (FeetPlatform == Ladder && !(Ladder is TopStepPlatform)))
			{
				m_Controller.PassThroughFeet = true;
			}
		}
		// Only while airborne, extra rays offset to the right and then the left let a stomp on an
		// enemy's edge still register.
		if(FeetEnemy == null && !m_Controller.Grounded) {
            CheckForEnemyExtraDistance(m_EnemySideDetectionLength);
		    if (FeetEnemy == null)
		        CheckForEnemyExtraDistance(-m_EnemySideDetectionLength);
        }
	}

    /// <summary>
    /// Checks for feet enemy in the extra side ray.
    /// </summary>
	/// <param name="offsetX">Offset x.</param>
	private void CheckForEnemyExtraDistance(float offsetX) {
        
		// This changes the shared extra collider, so the last offset used stays in place until the
		// next call.
		m_ExtraSideCollider.offset.x = offsetX;
	    var hit = m_ExtraSideCollider.GetCollision(1 << m_Controller.m_BackgroundLayer, 
	                                               m_Controller.m_Slope.m_SlopeLookAhead);
        if (hit.collider != null && hit.collider.CompareTag("Enemy")) {
            FeetEnemy = m_ColliderObjectsManager.GetColliderComponent<PlayerCollisionManager>(hit.collider);
        }
    }

	/// <summary>
	/// Determines if the character is squashed and should be killed.
	/// </summary>
	private void SquashedDeath()
	{		
		// Only a character tagged Player runs the crush checks.
		if(CompareTag("Player"))
		{
			bool crush = false;
			bool feetAbove = false;
			
			Squashed = false;
			
			//Check for squashed, head
			if(FeetCollider != null && !FeetCollider.CompareTag("Enemy"))
			{
				Squashed = FeetCollider.CompareTag("Squashing");
			
				// Each head ray is cast from feetOffset below its origin, so the usable gap is
				// raycast.distance plus feetOffset.
				var feetOffset = m_Controller.m_FeetColliders.Length > 0 ? m_Controller.m_FeetColliders[0].distance : 0;
				var headOffset = m_Controller.m_HeadColliders.Length > 0 ? m_Controller.m_HeadColliders[0].offset.y : 0;

				
				foreach(RaycastCollider raycast in m_Controller.m_HeadColliders)
				{
					if(!crush)
					{
						RaycastHit hit = raycast.GetCollision(m_Controller.BackgroundLayerMask, 
						                                      feetOffset,
						                                      -feetOffset);

						// A crush is a solid hit closer than the full gap minus
						// m_SquashDeathThreshold. A larger threshold needs a tighter squeeze.
						if(hit.collider != null && !hit.collider.CompareTag("Enemy")
                            && hit.distance < raycast.distance + feetOffset - m_SquashDeathThreshold)
						{
							//Character crushed
							crush = true;
							
							//Is squashing
							if(hit.collider.CompareTag("Squashing"))
							{
								Squashed = true;
							}
						}
						
						//Check if player is now able to fit in the crouch state
						if(ForceCrouch)
						{
							// This is the extra reach needed to stand up from crouch. A clear ray
							// means the space above is free.
							float height = raycast.distance * (m_Controller.CrouchHeightMultiplier - 1);
							
							hit = raycast.GetCollision(m_Controller.BackgroundLayerMask, 
							                           feetOffset + height + headOffset, 
							                           -(feetOffset + headOffset));
							if(hit.collider == null)
							{
								feetAbove = true;
							}
						}
					}
				}
			}

			// These vectors hold the side collision points, so the dot product below measures the
			// gap between the walls for the width test.
			Vector3 leftDotProduct = LeftCollisionPoint;
			Vector3 rightDotProduct = RightCollisionPoint;
			
			if(FeetCollider == null || !crush)
			{
				//Check for squashed, sides
				if(LeftCollider != null && RightCollider != null)
				{
					if(LeftCollider.CompareTag("Squashing") || LeftCollider.CompareTag("Spikes") 
					    || RightCollider.CompareTag("Squashing") || RightCollider.CompareTag("Spikes"))
					{
						Squashed = true;						
					}
				}
			}
			
			if(RightCollider != null && LeftCollider != null && Squashed)
			{						
				//Get the collider width
				float rightOffset = 0; 
				float leftOffset  = 0;
				
				foreach(RaycastCollider raycast in m_Controller.m_FeetColliders)
				{			
					// This records the widest feet ray offsets on each side. Both start at 0, so
					// the width is never negative.
					if(raycast.offset.x > rightOffset)
					{
						rightOffset = raycast.offset.x;
					}
					else if(raycast.offset.x < leftOffset)
					{
						leftOffset = raycast.offset.x;
					}
				}

				float dotProduct = Mathf.Abs(Vector3.Dot(leftDotProduct - rightDotProduct, m_Transform.right));
				//Check for true squash
				if(dotProduct < rightOffset - leftOffset)
				{
					SquashDeath = true;
				}
			}
			else if(FeetCollider != null && crush)
			{
				// The first crush only forces a crouch. A second crush while still crouched and on
				// a Squashing surface kills.
				if(!ForceCrouch)
				{
					ForceCrouch = true;
				}
				else if(Squashed)
				{
					SquashDeath = true;
				}
			}
			else if(feetAbove)
			{
				// The crouch is released only when no crush is found and the space above has been
				// confirmed clear.
				ForceCrouch = false;
			}
		}
	}
}

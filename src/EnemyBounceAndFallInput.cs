/*
 * Drives a patrolling enemy's input each frame. It flips its horizontal or vertical direction on
 * wall, floor or ceiling hits, turns toward a nearby hero who stays behind it long enough, and
 * pauses after being stepped on, then writes the result into x, y and moveVector. Start caches the
 * controller, collision manager and hero transform, and Update uses them without null checks,
 * except the controller. Derived classes hook in through DoStart, DoOnEnable, DoOnDisable and
 * DoUpdate, and DoUpdate runs only while the controller is enabled.
 */
using UnityEngine;

public class EnemyBounceAndFallInput : NewSimpleCharacterInput
{
	public float m_HorizontalDirection = -1;
	/// <summary>
	/// Defaults to 0, so SwitchVerticalDirection has no effect until a nonzero value is set.
	/// </summary>
	public float m_VerticalDirection;
    
	/// <summary>
	/// The controller of the object.
	/// </summary>
	protected NewRaycastCharacterController me; // The object we are controlling
	protected Vehicle m_Vehicle;
    
	public float stunTime = 0.5f;
    
	public bool m_TurnsAroundOnSideCollision = true;
	public bool m_TurnsAroundOnSideCollisionWithEnemies = true;
    
	public bool m_TurnsAroundOnVerticalCollision = true;
	public bool m_TurnsAroundOnVerticalCollisionWithEnemies = true;
    
    protected bool m_DetectSideCollision = true;

    public bool m_DetectsAndFollowsHero = true;
    
    public float m_HeroDetectionDelay = 2f;
	public float m_HeroDetectionRadius = 5f;
    
    public float m_SteppedOnWaitTime = 1f;

    private float m_HeroDetectionTimer;
    private float m_SteppedOnTimer;

    protected Transform m_Hero;
    
    private ColliderObjectsManager m_ColliderObjectsManager;

    private CollisionManager m_CollisionManager;
    
	private void Start () 
    {
		me = GetComponent<NewRaycastCharacterController>();
        m_ColliderObjectsManager = ColliderObjectsManager.Instance;
        // An object with this exact name must exist when Start runs, because the result is
        // dereferenced at once.
        m_Hero = GameObject.Find("NewHeroCharacter").transform;
        m_CollisionManager = GetComponent<CollisionManager>();
        DoStart();
	}
    
    /// <summary>
    /// Method called from Start - can be overridden in the derived classes
    /// </summary>
    protected virtual void DoStart() {}

	private void OnEnable()
	{
        DoOnEnable();
	}
    /// <summary>
    /// Method called on enable - can be overridden in the derived classes
    /// </summary>
    protected virtual void DoOnEnable() {}
    
    private void OnDisable()
    {
        DoOnDisable();
    }
    /// <summary>
    /// Method called on disable - can be overridden in the derived classes
    /// </summary>
    protected virtual void DoOnDisable() {}

	// Update is called once per frame
    private void Update() 
    {
		if (me == null) return ;

        if (me.IsEnabled)
        {
            DoUpdate();
        }
        
        // Side turning only happens while grounded or when gravity is off, so airborne enemies
        // keep their heading.
        if (me.NumberOfGroundedFeet > 0 || !me.m_ApplyGravity)
        {
            if (m_DetectSideCollision)
            {
                if (me.HasHitSides)
                {
                    // x still holds last frame's input here, because it is rewritten at the end of
                    // Update. With x = -1, a left hit flips the direction to +1, while a right hit
                    // is ignored.
                    if ((m_CollisionManager.CollidesWithLeft && x < 0) || (m_CollisionManager.CollidesWithRight && x > 0))
                    {
                        if (m_TurnsAroundOnSideCollision || (m_TurnsAroundOnSideCollisionWithEnemies &&
                                                             m_CollisionManager.ForwardsEnemy != null))
                        {
                            // Touching the player on either side never causes a turn.
                            if (m_CollisionManager.LeftPlayer == null &&
                                m_CollisionManager.RightPlayer == null)
                            {
                                SwitchHorizontalDirection();
                            }
                        }
                    }
                }
            }
        }
        // We only require one to activate it
        if (((me.HasHitHead && y > 0) || (me.HasHitFeet && y < 0)))
        {
            if (m_TurnsAroundOnVerticalCollision || (m_TurnsAroundOnVerticalCollisionWithEnemies && 
                    (m_CollisionManager.FeetEnemy != null || m_CollisionManager.HeadEnemy != null)))
            {
                // Player contact at the head or feet likewise blocks the vertical flip.
                if (m_CollisionManager.HeadPlayer == null &&
                    m_CollisionManager.FeetPlayer == null)
                {
                    SwitchVerticalDirection();
                }
            }
        }

        if (m_DetectsAndFollowsHero)
        {
            if (me.NumberOfGroundedFeet > 0 || !me.m_ApplyGravity)
            {
                // A negative dot product means the hero is behind the facing direction. For
                // example, with m_HorizontalDirection = 1 and the hero 3 units along
                // -transform.right, the dot product is -3, so the timer counts down.
                if (Vector3.Distance(m_Hero.position, transform.position) < m_HeroDetectionRadius &&
                             Vector3.Dot(m_Hero.position - transform.position, transform.right * m_HorizontalDirection)  < 0)
                {
                    m_HeroDetectionTimer -= me.RealFrameTime;
                    if (m_HeroDetectionTimer <= 0)
                    {
                        // Mathf.Sign returns 1 for zero, so a hero at the same x makes the enemy
                        // face +1.
                        SetHorizontalDirection(Mathf.Sign(m_Hero.position.x - transform.position.x));
                    }
                }
                else
                {
                    // Resetting here means the hero must stay behind the enemy for the full delay
                    // without a break.
                    m_HeroDetectionTimer = m_HeroDetectionDelay;
                }
            }
        }
        
        // While the stepped-on timer runs, horizontal input is zero, but y still applies.
        if (m_SteppedOnTimer > 0)
        {
            m_SteppedOnTimer -= me.RealFrameTime;
            x = 0;
        }
        else
        {
            x = m_HorizontalDirection;
        }

        y = m_VerticalDirection;
        
        moveVector = new Vector2(x, y);
	}
    
    public void StepOn()
    {
        // Stomps while airborne do not start the pause.
        if (me.NumberOfGroundedFeet > 0)
        {
            m_SteppedOnTimer = m_SteppedOnWaitTime;
        }
    }
    /// <summary>
    /// Method called from Update - want to use this? Override it.
    /// </summary>
    protected virtual void DoUpdate()
    {
    }

    protected void SetHorizontalDirection(float newDirection)
    {
        m_HorizontalDirection = newDirection;
    }

    public void SwitchHorizontalDirection()
    {
        // Multiplying by -1 keeps the magnitude, so a speed of 2 becomes -2.
        SetHorizontalDirection(m_HorizontalDirection * -1);
    }

    protected void SetVerticalDirection(float newDirection)
    {
        m_VerticalDirection = newDirection;
    }

    public void SwitchVerticalDirection()
    {
        SetVerticalDirection(m_VerticalDirection * -1);
    }
}

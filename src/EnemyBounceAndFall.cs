using UnityEngine;
using System.Collections;

/*
	An enemy that bounces the enemy if it collides with something (other than the base) and destroys the enemy on collision with player (unless
    it's coming from below, in which case the player will be damaged).
*/
public class EnemyDeathEventData : GameEventData
{
    public EnemyBounceAndFall m_Enemy;
}

/// <summary>
/// Exposes the enemy to collisions and kills. It hides the renderers and deactivates the root
/// object on death, and OnEnable restores it for respawn.
/// </summary>
public class EnemyBounceAndFall : MonoBehaviour, IEnemy
{
	public GameObject m_RootGameObject;					// The root object for this enemy.
    public bool m_PlayerDetectionEnabled = true;        // Can this enemy detect the player?
    public float m_PlayerBounceVelocity = 20.0f;            // The y velocity the player will get if i jumps on the enemy.
	public bool KilledFromAbove = true;						// Is the enemy killed if the player jumps on it from above?
	public bool m_KillsPlayerAbove = true;					// Does the enemy kill the player when the player hits the enemy without jumping on it from above?
	public bool KilledFromBelow = false;					// Is the enemy killed if the player hits it from below (coming from a jump, not
															// from upards of a slope)?
	public bool m_KillsPlayerBelow = true;					// Does the enemy kill the player when the player hits the enemy from below?
    public bool KilledFromSides = false;                    // Is the enemy killed when the player hits it with a slidekick?
    public bool m_KillsPlayerSides = true;					// Does the enemy kill the player when the player hits the enemy with a slidekick?
	public bool m_KillsVehicle = false;						// Does the vehicle defeat the enemy?
    /// <summary>
    /// Used only when the player hits with the vehicle hit box. Otherwise the player is damaged
    /// instead.
    /// </summary>
    public bool m_KilledByVehicle = true;
    public float KilledThreshold = 0.5f;
    public float m_EnemyBelowCheckDistance = 3.0f;         // Bounce this enemy up again if the player jumps off it when there's another enemy below.
    public AudioClip destroy;                               // The sound played on destruction.
	public Transform enemyDieParticle;						// The particles on destruction.
	public GameObject instanciateFrom;						// The object particles are instantiated from.
    public GameObject coin;                                 // Coin that spawns when this object is killed.
	private int m_DamageAmount;								// How much damage to deal to the player.

    protected bool m_HasBeenKilled;                         // Has the player killed this enemy already.
	private Renderer[] m_Renderers;                         // The renderers on this enemy.
    private GameEvent m_EnemyDeathEvent;                    // The event triggered when player kills an enemy.
    private Projector m_BlobShadow;                         // Projector for the blob shadow.
    private Transform m_HeroTransform;						// The transform of the hero.
    private ColliderObjectsManager m_CollidersObjectsManager;       // The colliders -> object manager within this level.
    private EventManager m_EventManager;                    // The event manager within the level.
    private CustomAudioSource m_AudioSource;                // Audio source for sound effects on this enemy.
    private NewRaycastCharacterController m_Controller;     // The raycast character controller attached to this enemy.

    public EnemyBounceAndFallInput EnemyInput { get; protected set; }	// The input on this enemy.
    public bool HasBeenKilled { get { return m_HasBeenKilled; } }

	private void Start()
	{
        // If the enemy doesn't have a Rigidbody, add one set to kinematic
        if (gameObject.rigidbody == null)
        {
            // The Rigidbody is kinematic so it reports trigger contacts without physics moving the
            // enemy.
            Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();
            rigidbody.isKinematic = true;
        }

		// Set the collider's layer to Enemy.
		gameObject.layer = LayerMask.NameToLayer("Enemy");

        // Register this collider with the colliders -> objects manager.
        ColliderObjectsManager.Instance.RegisterComponent(collider, this);

        // The blob shadow component.
        m_BlobShadow = GetComponentInChildren<Projector>();

		// Get damage amount if the enemy has a damage amount component.
		if (GetComponent<DamageAmount>())
		{
			m_DamageAmount = GetComponent<DamageAmount>().m_DamageAmount;
		}

        // Instantiate the coin and death particle to the pool.
        ObjectPool.Instance.RegisterPrefab(coin, 5);
        ObjectPool.Instance.RegisterPrefab(enemyDieParticle, 3);

		// Save components to local variable for faster access.
		m_Renderers = GetComponentsInChildren<Renderer>();

        // Cache the enemy death event.
        m_EnemyDeathEvent = new GameEvent();
        EnemyDeathEventData enemyDeathEventData = new EnemyDeathEventData();
        // The event object is built once and reused for every death of this enemy.
        enemyDeathEventData.m_Enemy = this;
        m_EnemyDeathEvent.m_Type = GameEventType.e_PlayerKilledEnemy;
        m_EnemyDeathEvent.m_Data = enemyDeathEventData;

        // Find the root GameObject for this enemy.
        FindRootGameObject();

        // Get a reference to the Hero Transform.
        m_HeroTransform = GameObject.Find("NewHeroCharacter").transform;
        
        // Get a reference to the Colliders -> objects manager in this level.
        m_CollidersObjectsManager = ColliderObjectsManager.Instance;
        
        // Find the EnemyBounceAndFallInput component on the same game object as this component.
        EnemyInput = GetComponent<EnemyBounceAndFallInput>();

        // Get reference to the event manager within this level.
        m_EventManager = EventManager.Instance;

        // Get reference to the custom audio source for sound effects.
        m_AudioSource = GetComponent<CustomAudioSource>();

        // Get reference to the new raycast character controller on this enemy.
        m_Controller = GetComponent<NewRaycastCharacterController>();
	}
	
    // The player has collided with this enemy using the player's body.
	public virtual void CollidesWithPlayer (Collider other)
	{
        // Get the hit box from the collider that collided with this enemy.
        HitBox health = m_CollidersObjectsManager.GetColliderComponent<HitBox>(other);
		if (health != null)
		{
            // Get the hit box's hero.
            MonoBehaviour player = health.Hero;
			if (player != null)
			{
				// Check if the player has hit with the vehicle (could go upwards of a hill but we've chosen to ignore that case here).
				// If the player is riding the tank and collides with the enemy, it doesn't matter where he hits the enemy.
				if (!health.m_VehicleHitBox)
				{
                     // Uses the point on the player's bounds closest to the enemy centre. A
                     // vertical gap over 0.5 counts as above or below; otherwise it is a side hit.
                     Vector3 enemyColliderCollisionPoint = other.ClosestPointOnBounds(transform.position);
                     Vector3 pos = transform.position;
					// Also check whether he has hit from above or below or the sides.
					bool hasCollidedVertically = (Mathf.Abs(enemyColliderCollisionPoint.y - pos.y) > 0.5f);
					if (hasCollidedVertically)
					{
						// The player has hit the enemy from above.
						if (enemyColliderCollisionPoint.y > pos.y)
						{
                            // Heroes that are not a RaycastCharacterController are ignored on
                            // every direction.
                            if (player is RaycastCharacterController)
                            {
						        CollidesFromAbove((RaycastCharacterController)player, health);
                            }
						}
						
						// The player has hit the enemy from below, so bounce the player here.
						else
						{
                            if (player is RaycastCharacterController)
                            {
						        CollidesFromBelow((RaycastCharacterController)player, health);
                            }
						}
					}
					
					// The player has hit the enemy from the sides.
					else 
					{
                        if (player is RaycastCharacterController)
                        {
						    CollidesWithSides((RaycastCharacterController)player, health);
                        }
					}
				}
					
				// The enemy should be killed by the vehicle.
				else if (m_KilledByVehicle)
				{
					Kill();
				}
					
				// Otherwise, hurt the player, with bounce for consistency.
				else
				{
					// The sign of the x difference gives the knockback direction: +1 when the
					// enemy is to the player's right.
					health.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - player.transform.position.x));
				}
			}
		}
	}

    // The player has hit the enemy from the sides.
	public virtual void CollidesWithSides (RaycastCharacterController player, HitBox health)
	{
		// If the enemy is killed from the sides or the player is sliding and can't hurt the enemy, kill it now
        if (KilledFromSides || player.m_Invincible || player.State == CharacterState.SLOPE_SLIDING)
        {
			Kill();
        }

		// Else kill the player if this flag is true.
		else if (m_KillsPlayerSides && !player.m_Invincible)
        {
			health.Damage(m_DamageAmount, Mathf.Sign (transform.position.x - player.transform.position.x));
        }

        // Direction flips on every side contact, even when nothing is killed or damaged.
        SwitchDirectionOnCollision();
	}

    // The player has hit the enemy from the sides.
    public virtual void CollidesWithSides(ControllerStateManager player, HitBox health)
    {
        if (!m_HasBeenKilled)
        {
            // If the enemy is killed from the sides or the player is sliding and can't hurt the enemy, kill it now
            if (KilledFromSides || player.IsInvincible || player.State == CharacterState.SLOPE_SLIDING)
            {
                Kill();
            }

            // Else kill the player if this flag is true.
            else if (m_KillsPlayerSides && !player.IsInvincible)
            {
                health.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - player.transform.position.x));
            }

            SwitchDirectionOnCollision();
        }
    }

    // The player has collided with the enemy from the top.
	public virtual void CollidesFromAbove (RaycastCharacterController player, HitBox health)
	{
		// If the enemy is killed from above, or the player is using slidekick or landing from on top, kill the enemy.
        if (KilledFromAbove || player.m_Invincible || player.State == CharacterState.SLOPE_SLIDING)
        {
			// Unlike the other paths, this may bounce the player before killing.
			KillFromAbove (player);
        }

		// Else kill the player if this flag is true.
		else if (m_KillsPlayerAbove && !player.m_Invincible)
        {
			health.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - player.transform.position.x));
        }

        SwitchDirectionOnCollision();
	}

    // The player has collided with the enemy from the top.
    public virtual void CollidesFromAbove(ControllerStateManager player, HitBox health)
    {
        if (!m_HasBeenKilled)
        {
            // If the enemy is killed from above, or the player is using slidekick or landing from on top, kill the enemy.
            if (KilledFromAbove || player.IsInvincible || player.State == CharacterState.SLOPE_SLIDING)
            {
                Kill();
            }

            // Else kill the player if this flag is true.
            else if (m_KillsPlayerAbove && !player.IsInvincible)
            {
                health.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - player.transform.position.x));
            }

            SwitchDirectionOnCollision();
        }
    }

    // The player has collided with the enemy from below.
	public virtual void CollidesFromBelow (RaycastCharacterController player, HitBox health)
	{
        // If this enemy is killed from below or the player is sliding, kill the enemy.
        if (KilledFromBelow || player.m_Invincible || player.State == CharacterState.SLOPE_SLIDING)
        {
			Kill();
        }

        // Else kill the player if this flag is true.
        else if (m_KillsPlayerBelow && !player.m_Invincible)
        {
			health.Damage(m_DamageAmount, Mathf.Sign (transform.position.x - player.transform.position.x));
        }

        SwitchDirectionOnCollision();
	}

    // The player has collided with the enemy from below.
    public virtual void CollidesFromBelow(ControllerStateManager player, HitBox health)
    {
        if (!m_HasBeenKilled)
        {
            // If this enemy is killed from below or the player is sliding, kill the enemy.
            if (KilledFromBelow || player.IsInvincible || player.State == CharacterState.SLOPE_SLIDING)
            {
                Kill();
            }

            // Else kill the player if this flag is true.
            else if (m_KillsPlayerBelow && !player.IsInvincible)
            {
                health.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - player.transform.position.x));
            }

            SwitchDirectionOnCollision();
        }
    }

    // If there's an enemy input, switch direction if the direction is horizontal.
    private void SwitchDirectionOnCollision()
    {
        if (EnemyInput != null)
        {
            EnemyInput.SwitchHorizontalDirection();
        }
    }

    // Kill this enemy and destroy it to be respawned later when it comes into sight.
    public void Kill()
    {
        // Set flag so that this enemy cannot trigger a death animation multiple times.
        m_HasBeenKilled = true;
        
        // Don't kill anything as we're about to die
        gameObject.collider.enabled = false;

        StartCoroutine(DoDie());
    }

    private IEnumerator DoDie()
    {
        // Send death event.
        if (m_EventManager != null)
        {  
            m_EventManager.SendEvent(m_EnemyDeathEvent);
        }

        // Audio: stop all sounds, then play the destroy sound.
        m_AudioSource.StopAllSounds();
        m_AudioSource.PlayOneShot(destroy);

        // Play the particle effect, but don't burn the universe if we lose our reference to it (probably because we're not in the game scene).
        if (enemyDieParticle && instanciateFrom)
        {
            ObjectPool.Instance.Instantiate(enemyDieParticle, instanciateFrom.transform.position, Quaternion.identity);
        }

        // Instantiate a coin if it isn't null, and instanciateFrom isn't null.
        if (coin && instanciateFrom)
        {
            // Assumes the coin prefab has a Collectable in its children.
            ObjectPool.Instance.Instantiate(coin, instanciateFrom.transform.position, Quaternion.identity).GetComponentInChildren<Collectable>().RegisterCoinInProgression();
        }

        // Vanish the enemy and its child gameobjects
        foreach (Renderer renderer in m_Renderers)
        {
            renderer.enabled = false;
        }

        // Disable blob shadow
        if (m_BlobShadow != null)
        {
            m_BlobShadow.enabled = false;
        }

        // Wait for destory animation (sound effect) to finish
		if (destroy != null) 
		{
			// Hidden but still active until the sound length elapses. Without a clip, the root
			// deactivates in the same frame.
			yield return new WaitForSeconds(destroy.length);
		}

        // Requires a root tagged Enemy or assigned in the inspector, otherwise this throws.
        m_RootGameObject.SetActive(false);
    }

    // Returns if the player is bouncing off this enemy.
    // Returns true if the player not doing an air drill.
    // Returns true if the player is air drilling but not under an enemy.
    public bool IsBouncing(NewRaycastCharacterController player)
    {
        bool isBouncing = true;
        ControllerStateManager playerStateManager = player.ComponentCache.RetrieveComponent<ControllerStateManager>();

        if (playerStateManager.State == CharacterState.AIRBORNE_CROUCH)
        {
            RaycastHit hitInfo;
            // An air drill passes through only when another Enemy-tagged collider is within
            // m_EnemyBelowCheckDistance below.
            if (Physics.Raycast(transform.position, -transform.up, out hitInfo, m_EnemyBelowCheckDistance) && hitInfo.collider.CompareTag("Enemy"))
            {
                isBouncing = false;
            }
        }

        else if (playerStateManager.State == CharacterState.SLOPE_SLIDING)
        {
            isBouncing = false;
        }

        return isBouncing;
    }

    // Kills this enemy and lunches the player.
    // If the player was doing an air drill and an enemy is under me, player goes through without bouning.
    // Else player is propelled upwards by a set velocity.
	public void KillFromAbove(RaycastCharacterController player)
	{
        // Disabled before the velocity change so the bounce cannot collide with this enemy again.
        gameObject.collider.enabled = false;
		bool bouncePlayer = true;
        
		RaycastHit hitInfo;
		if (player.State == CharacterState.AIRBORNE_CROUCH && Physics.Raycast(transform.position, -transform.up, out hitInfo, m_EnemyBelowCheckDistance) && hitInfo.collider.CompareTag("Enemy"))
		{
			bouncePlayer = false;
		}
        if (player.State == CharacterState.SLOPE_SLIDING)
        {
            bouncePlayer = false;
        }

		if (bouncePlayer)
		{
			// Horizontal speed is kept. Only y is replaced, for example (4, -10) becomes (4, 20)
			// with the default value.
			player.Velocity = new Vector2(player.Velocity.x, m_PlayerBounceVelocity);
            player.ResetBalloonLaunchTimer();

            if (player.jump.m_JumpOffEnemyEnabled) 
            {
                player.autoJumpEnabled = true;    
            }
		}
        Kill();
	}

    // Kills this enemy and lunches the player.
    // If the player was doing an air drill and an enemy is under me, player goes through without bouning.
    // Else player is propelled upwards by a set velocity.
    public void KillFromAbove(HitBox other, Collider me)
    {
        if (other != null)
        {
            MonoBehaviour player = other.Hero;

            if (player != null)
            {
                if (player is RaycastCharacterController)
                {
                    KillFromAbove((RaycastCharacterController)player);
                }
            }
        }
    }

    // Kills this enemy and bounce it away from the player.
    public void KillFromBelow(float force)
    {
        // The force argument is not used. The upward push is always 30.
        m_Controller.AddedVelocity = new Vector2(0.0f, 30.0f);
        Kill();
    }

	// Tries to find the root game object for the enemy if it isn't set (this is so for ease of level design).
	private void FindRootGameObject()
	{
		if (m_RootGameObject == null)
		{
			Transform searchedTransform = transform;
			
			// Search the game object's heirarchy from the bottom to the top.
			do
			{
                // The loop does not stop at the first match, so the topmost ancestor tagged Enemy
                // wins.
                if (searchedTransform.CompareTag("Enemy"))
				{
					m_RootGameObject = searchedTransform.gameObject;
				}
				
				searchedTransform = searchedTransform.parent;
			}
			while (searchedTransform != null);
		}
	}
	
	// Reset the flags when pooled back again.
	private void OnEnable()
	{
		// Reset the has been killed flag.
		m_HasBeenKilled = false;
        // Runs on every enable, including the first, before Start has cached the renderers, hence
        // the null check.
        gameObject.collider.enabled = true;
		
		// Reset the visibility flag if it's on.
		if (m_Renderers != null)
		{
			foreach (Renderer renderer in m_Renderers)
			{
				renderer.enabled = true;
			}
		}

        // Enable blob shadow
        if (m_BlobShadow != null)
        {
            m_BlobShadow.enabled = true;
        }
	}

	//CollisionHitEvents
	public void collisionHit()
	{
		KillFromBelow(10.0f);
	}
}

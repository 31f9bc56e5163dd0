/*
 * Enemy that walks with its raycast controller base and handles contact with the player's hit
 * boxes. CollidesWithPlayer sorts each contact into above, below or side by height, and the
 * matching handler either kills the enemy or damages the player, then reverses the enemy's walking
 * direction. Kill marks the enemy dead, disables its collider and starts DoDie, which sends the
 * death event, spawns pooled particles and a coin, hides the visuals, waits for the destroy clip
 * and deactivates the root object. OnEnable undoes that hiding when the object is enabled again.
 */
using UnityEngine;
using System.Collections;

public class EnemyBounceAndFallOld : RaycastCharacterController, IEnemy
{
	/// <summary>
	/// If left unset, FindRootGameObject fills it in Start, and DoDie deactivates it at the end of
	/// a death.
	/// </summary>
	public GameObject m_RootGameObject;

	/// <summary>
	/// Upward velocity KillFromAbove gives a player who stomps this enemy.
	/// </summary>
	public float m_PlayerBounceVelocity = 20.0f;
	
	public bool m_PlayerDetectionEnabled = true;

	public AudioClip destroy;
	/// <summary>
	/// Each KilledFrom flag makes contact from that side kill the enemy; otherwise the matching
	/// m_KillsPlayer flag decides whether the player is damaged.
	/// </summary>
	public bool KilledFromAbove = true;
	public bool KilledFromBelow;
	public bool KilledFromSides;
	public bool m_KillsPlayerAbove = true;

	public bool m_KillsPlayerBelow = true;

	public bool m_KillsPlayerSides = true;

	public bool m_KillsVehicle;
	/// <summary>
	/// Read from a DamageAmount component in Start; stays 0 when there is none.
	/// </summary>
	private int m_DamageAmount;

	/// <summary>
	/// Set by Kill and cleared by OnEnable; while set, LateUpdate skips the base update and the
	/// ControllerStateManager handlers do nothing.
	/// </summary>
	protected bool m_HasBeenKilled;

	/// <summary>
	/// For vehicle hit boxes: true kills this enemy, false damages the vehicle instead.
	/// </summary>
	public bool m_KilledByVehicle = true;

	public float KilledThreshold = 0.5f;

	protected override void Start()
	{
		base.Start();

		// A kinematic Rigidbody lets Unity report trigger and collision contacts without physics
		// moving the body.
		if (rigidbody == null) {
			Rigidbody rig = gameObject.AddComponent<Rigidbody>();
			rig.isKinematic = true;
		}

		gameObject.layer = LayerMask.NameToLayer("Enemy");
		ColliderObjectsManager.Instance.RegisterComponent(collider, this);
		m_BlobShadow = GetComponentInChildren<Projector>();

		// The & 31 keeps the shift in range: a missing layer makes NameToLayer return -1, which
		// becomes bit 31.
		if(m_PlayerDetectionEnabled)
			BackgroundLayerMask |= 1 << (LayerMask.NameToLayer("HitBox") & 31);

		if (GetComponent<DamageAmount>())
		{
			m_DamageAmount = GetComponent<DamageAmount>().m_DamageAmount;
		}

		characterInput = GetComponent<EnemyBounceAndFallInput>();
		
		crouch.canCrouch = false;
		ledgeHanging.canLedgeHang = false;
		wall.canWallJump = false;
		wall.canWallSlide = false;
		climbing.allowClimbing = false;

		// Registers both prefabs with the pool before DoDie asks it for instances.
		ObjectPool.Instance.RegisterPrefab(coin, 1);
		ObjectPool.Instance.RegisterPrefab(enemyDieParticle, 3);

		// Cached once here. OnEnable checks for null because Unity calls it before Start on the
		// first enable.
		m_Renderers = GetComponentsInChildren<Renderer>();

		// Built once and sent again on every death.
		m_EnemyDeathEvent = new GameEvent();
		EnemyDeathEventData enemyDeathEventData = new EnemyDeathEventData();
		m_EnemyDeathEvent.m_Type = GameEventType.e_PlayerKilledEnemy;
		m_EnemyDeathEvent.m_Data = enemyDeathEventData;

		FindRootGameObject();
		// An object with exactly this name must exist, or reading transform on the null result
		// throws.
		m_HeroTransform = GameObject.Find("NewHeroCharacter").transform;
	}

	protected override void LateUpdate()
	{
		if (!m_HasBeenKilled)
		{
			base.LateUpdate();
		}
	}

	public Transform enemyDieParticle;
	public GameObject instanciateFrom;
	public GameObject coin;

	//colider based
	public virtual void CollidesWithPlayer(Collider other)
	{
		// Only colliders that map to a HitBox are handled; any other contact is ignored.
		HitBox hitBox = m_CollidersObjectsManager.GetColliderComponent<HitBox>(other);

		if (hitBox != null)
		{
			MonoBehaviour hero = hitBox.Hero;
			if (hero != null)
			{
				if(!hitBox.m_VehicleHitBox)
				{
					Vector3 closestPoint = other.ClosestPointOnBounds(transform.position);
					Vector3 myPosition = transform.position;
					// Compares the closest point on the other bounds with the enemy's pivot.
					// Closest y 3.7 against enemy y 3.0 gives 0.7 > 0.5, so the contact is above;
					// 3.3 gives 0.3, so it is a side contact.
					bool hasCollidedVertically = Mathf.Abs(closestPoint.y - myPosition.y) > 0.5f;
					if(hasCollidedVertically)
					{
						if(closestPoint.y > myPosition.y)
						{
							//above
							if(hero is RaycastCharacterController)
							{
								CollidesFromAbove((RaycastCharacterController)hero, hitBox);
							}
						}
						else
						{
							//below
							if(hero is RaycastCharacterController)
							{
								CollidesFromBelow((RaycastCharacterController)hero, hitBox);
							}
						}
					}
					else
					{
						if(hero is RaycastCharacterController)
						{
							CollidesWithSides((RaycastCharacterController)hero, hitBox);
						}
					}
				}
				else
				{
					// Vehicle hit boxes skip the direction checks.
					if(m_KilledByVehicle)
					{
						Kill();
					}
					else
					{
						// The direction is +1 when the enemy is right of the hero or level with
						// it, since Mathf.Sign(0) is 1, and -1 otherwise.
						hitBox.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - hero.transform.position.x));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Invincibility or slope sliding kills the enemy even when KilledFromSides is false.
	/// </summary>
	public virtual void CollidesWithSides(RaycastCharacterController player, HitBox health)
	{
		if (KilledFromSides || player.m_Invincible || player.State == CharacterState.SLOPE_SLIDING)
		{
			Kill();
		}
		else if (m_KillsPlayerSides && (!player.m_Invincible))
		{
			health.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - player.transform.position.x));
		}
		
		SwitchDirectionOnCollision();
	}
	
	/// <summary>
	/// Same rule as the RaycastCharacterController overload, but it does nothing once the enemy has
	/// been killed.
	/// </summary>
	public virtual void CollidesWithSides(ControllerStateManager player, HitBox health)
	{
		if (!m_HasBeenKilled)
		{
			if (KilledFromSides || player.IsInvincible || player.State == CharacterState.SLOPE_SLIDING)
			{
				Kill();
			}
			else if (m_KillsPlayerSides && (!player.IsInvincible))
			{
				health.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - player.transform.position.x));
			}
			
			SwitchDirectionOnCollision();
		}
	}
	
	/// <summary>
	/// A stomp goes through KillFromAbove, so the player may bounce.
	/// </summary>
	public virtual void CollidesFromAbove(RaycastCharacterController player, HitBox health)
	{
		if (KilledFromAbove || player.m_Invincible || player.State == CharacterState.SLOPE_SLIDING)
		{
			KillFromAbove(player);
		}
		else if (m_KillsPlayerAbove && (!player.m_Invincible))
		{
			health.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - player.transform.position.x));
		}
		
		SwitchDirectionOnCollision();
	}
	
	/// <summary>
	/// Unlike the RaycastCharacterController overload, this kills without bouncing the player.
	/// </summary>
	public virtual void CollidesFromAbove(ControllerStateManager player, HitBox health)
	{
		if (!m_HasBeenKilled)
		{
			if (KilledFromAbove || player.IsInvincible || player.State == CharacterState.SLOPE_SLIDING)
			{
				Kill();
			}
			else if (m_KillsPlayerAbove && (!player.IsInvincible))
			{
				health.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - player.transform.position.x));
			}
			
			SwitchDirectionOnCollision();
		}
	}
	
	public virtual void CollidesFromBelow(RaycastCharacterController player, HitBox health)
	{
		if (KilledFromBelow || player.m_Invincible || player.State == CharacterState.SLOPE_SLIDING)
		{
			Kill();
		}
		else if (m_KillsPlayerBelow && (!player.m_Invincible))
		{
			health.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - player.transform.position.x));
		}
		
		SwitchDirectionOnCollision();
	}
	
	public virtual void CollidesFromBelow(ControllerStateManager player, HitBox health)
	{
		if (!m_HasBeenKilled)
		{
			if (KilledFromBelow || player.IsInvincible || player.State == CharacterState.SLOPE_SLIDING)
			{
				Kill();
			}
			else if (m_KillsPlayerBelow && (!player.IsInvincible))
			{
				health.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - player.transform.position.x));
			}
			
			SwitchDirectionOnCollision();
		}
	}
	
	private void SwitchDirectionOnCollision()
	{
		// In Start characterInput is taken from an EnemyBounceAndFallInput component, which the
		// cast relies on.
		if (characterInput != null)
		{
			((EnemyBounceAndFallInput)characterInput).SwitchHorizontalDirection();
		}
	}
	
	public void Kill()
	{
		m_HasBeenKilled = true;
		// Turning off the collider right away stops more contacts during the death delay.
		collider.enabled = false;
		StartCoroutine(DoDie());
	}
	
	private IEnumerator DoDie()
	{
		if (m_EventManager != null)
		{
			m_EventManager.SendEvent(m_EnemyDeathEvent);
		}

		PlayOneShotSound(destroy);

		m_AudioSource.StopAllSounds();

		if (enemyDieParticle && instanciateFrom)
		{
			ObjectPool.Instance.Instantiate(enemyDieParticle, instanciateFrom.transform.position, Quaternion.identity);
		}

		if (coin && instanciateFrom)
		{
			// The spawned coin must carry a Collectable somewhere in its hierarchy.
			ObjectPool.Instance.Instantiate(coin, instanciateFrom.transform.position, Quaternion.identity).GetComponentInChildren<Collectable>().RegisterCoinInProgression();
		}
		
		foreach (Renderer r in m_Renderers)
		{
			r.enabled = false;
		}

		if (m_BlobShadow != null)
		{
			m_BlobShadow.enabled = false;
		}

		// With a clip, deactivation waits for its length; without one, the coroutine finishes in
		// the same frame.
		if (destroy != null)
		{
			yield return new WaitForSeconds(destroy.length);
		}

		EnterPotentialGravityField(null);
		
		m_RootGameObject.SetActive(false);
	}
	
	public void KillFromAbove(RaycastCharacterController player)
	{
		collider.enabled = false;
		
		bool canBounce = true;
		
		RaycastHit hit;
		// A crouching airborne player gets no bounce if another Enemy-tagged collider lies within
		// m_EnemyBelowCheckDistance under this enemy.
		if ((player.State == CharacterState.AIRBORNE_CROUCH) && 
			Physics.Raycast(transform.position, -transform.up, out hit, m_EnemyBelowCheckDistance) && 
			hit.collider.CompareTag("Enemy"))
		{
			canBounce = false;
		}
		
		if (player.State == CharacterState.SLOPE_SLIDING)
		{
			canBounce = false;
		}
		
		if (canBounce)
		{
			if (characterInput != null)
			{
				// Only the vertical speed is replaced; horizontal speed is kept.
				player.Velocity = new Vector2(player.Velocity.x, m_PlayerBounceVelocity);
				player.ResetBalloonLaunchTimer();
			}
			
			if (player.jump.m_JumpOffEnemyEnabled)
			{
				player.autoJumpEnabled = true;
			}  
		}
		
		Kill();
	}
	
	/// <summary>
	/// Lets a HitBox caller stomp this enemy, as long as its hero is a RaycastCharacterController.
	/// </summary>
	public void KillFromAbove(HitBox other, Collider me)
	{
		if (other != null)
		{												
			MonoBehaviour hero = other.Hero;
			if(hero != null)
			{
				if(hero is RaycastCharacterController)
				{
					KillFromAbove((RaycastCharacterController)hero);
				}
			}
		}
	}
	
	public bool HasBeenKilled
	{
		get { return m_HasBeenKilled; }
	}
	
	private Renderer[] m_Renderers;
	private GameEvent m_EnemyDeathEvent;
	
	private Projector m_BlobShadow;
	
	private Transform m_HeroTransform;

	/// <summary>
	/// Length of the downward ray in KillFromAbove.
	/// </summary>
	public float m_EnemyBelowCheckDistance = 3.0f;
	
	public void KillFromBelow(float force)
	{
		// Keeps the horizontal velocity and sets vertical to 30 before dying.
		Velocity = new Vector2(Velocity.x, 30.0f);
		
		Kill();
	}
	
	/// <summary>
	/// Climbs from this transform to the scene root and keeps overwriting the match, so the highest
	/// Enemy-tagged ancestor wins. With Group(Enemy) &gt; Body(Enemy) &gt; this, Group is chosen.
	/// </summary>
	private void FindRootGameObject()
	{
		if (m_RootGameObject == null)
		{
			Transform pivot = transform;
			
			do
			{
				if (pivot.CompareTag("Enemy"))
				{
					m_RootGameObject = pivot.gameObject;
				}
				
				pivot = pivot.parent;
				
			} while (pivot != null);
		}
	}
	
	/// <summary>
	/// Turns the collider, renderers and shadow back on and clears the killed flag, so a
	/// deactivated enemy can be enabled again.
	/// </summary>
	private void OnEnable()
	{
		m_HasBeenKilled = false;
		collider.enabled = true;
		
		if (m_Renderers != null)
		{
			foreach (Renderer r in m_Renderers)
			{
				r.enabled = true;
			}
		}
		
		if (m_BlobShadow != null)
		{
			m_BlobShadow.enabled = true;
		}
	}
}

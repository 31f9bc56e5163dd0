/*
 * Routes contacts between this enemy and the player to registered listeners and to
 * DamageToPlayerManager. Contacts come from trigger enters, particle hits, pushes by a moving
 * Draggable seen through CollisionManager, or calls to CollidesWithPlayer and its side, above and
 * below variants, and each ends in HandleCollision. HandleCollision resets damage state, runs the
 * specific listener and damages the player unless an ignore window for that hit box is running. It
 * opens that window when a listener reports a successful interaction, and Update retries damage
 * each frame while a player stays in the trigger.
 */
using UnityEngine;

public class PlayerCollisionManager : MonoBehaviour {

    public delegate void PlayerCollisionEvent(HitBox playerHitBox);
    /// <summary>
    /// Multicast listener slots; the general listener runs after every handled collision, in
    /// addition to the specific one.
    /// </summary>
    private PlayerCollisionEvent m_PlayerCollisionListener;
    private PlayerCollisionEvent m_PlayerAboveCollisionListener;
    private PlayerCollisionEvent m_PlayerBelowCollisionListener;
    private PlayerCollisionEvent m_PlayerSideCollisionListener;
    private PlayerCollisionEvent m_PlayerVehicleCollisionListener;
    private PlayerCollisionEvent m_ExplosionCollisionListener;

    private DamageToPlayerManager m_DamageToPlayerManager;
    private EnemyBounceAndFallInput m_Input;
    private Transform m_Transform;

    /// <summary>
    /// The hit box spared from damage for m_IgnoreTime seconds after a successful interaction.
    /// </summary>
    private HitBox m_IgnorePlayer;
    private float m_IgnoreTimer;
    public float m_IgnoreTime = 0.5f;

    /// <summary>
    /// The player currently touching the trigger or hit by particles. It is cleared on exit, enemy
    /// death, player death or respawn, and disable, and one Update after a particle hit.
    /// </summary>
    private HitBox m_CollidingPlayer;
    private ColliderObjectsManager m_ColliderObjectsManager;
    private CollisionManager m_CollisionManager;
    private bool m_ParticleCollided;
    private Collider[] m_Colliders;
    private bool m_IsEnabled;

    public bool InteractionWasSuccessful { get; set; }

    /// <summary>
    /// Drops contact and ignore state so a re-enabled enemy does not resume an old collision.
    /// </summary>
    private void OnDisable()
    {
        m_CollidingPlayer = null;
        m_ParticleCollided = false;

        m_IgnorePlayer = null;
        m_IgnoreTimer = 0;
    }

	private void Start () {
        m_ColliderObjectsManager = ColliderObjectsManager.Instance;
        // Registers this collider so a collider can be mapped back to this component through
        // ColliderObjectsManager.
        m_ColliderObjectsManager.RegisterComponent(collider, this);

        m_DamageToPlayerManager = GetComponent<DamageToPlayerManager>();
        m_Input = GetComponent<EnemyBounceAndFallInput>();
        if (m_Input == null) 
        {
            m_Input = GetComponentInParent<EnemyBounceAndFallInput>();
        }

        m_Transform = transform;
        // m_Colliders is still null at this point, so this assignment sets only the flag and
        // leaves the colliders as they are.
        IsEnabled = true;
        EnemyHealth enemyHealth = GetComponentInParent<EnemyHealth>();
        if (enemyHealth != null) 
        {
            enemyHealth.RegisterEnemyKilledEvent(EnemyKilledEvent);
        }

        m_Colliders = GetComponents<Collider>();

        // Both player death and respawn clear the touching player through PlayerDiedEvent.
        EventManager.Instance.RegisterListener(GameEventType.e_PlayerDied, PlayerDiedEvent);
        EventManager.Instance.RegisterListener(GameEventType.e_PlayerRespawn, PlayerDiedEvent);

        m_CollisionManager = GetComponent<CollisionManager>();
	}

    /// <summary>
    /// Setting this to false disables every collider on this object and makes OnTriggerEnter and
    /// HandleCollision do nothing.
    /// </summary>
    public bool IsEnabled
    {
        get 
        { 
            return m_IsEnabled;
        }
        set 
        { 
            m_IsEnabled = value;
            if (m_Colliders != null) 
            {
                foreach (Collider col in m_Colliders) 
                {
                    col.enabled = m_IsEnabled;
                }
            }
        }
    }

    private void Update()
    {
        // While the ignore window runs, Update retries no damage at all; when the window expires,
        // the ignored hit box is released.
        if (m_IgnoreTimer > 0) 
        {
            m_IgnoreTimer -= FrameTimeManager.FrameTime;
            
            if (m_IgnoreTimer <= 0) 
            {
                m_IgnorePlayer = null;
            }
        } 
        else if (!CompareTag("NoDamage")) 
        {
            if (m_CollidingPlayer != null) 
            {
                ControllerStateManager controllerStateManager = (m_CollidingPlayer.Hero as NewRaycastCharacterController)
                    .ComponentCache.RetrieveComponent<ControllerStateManager>();

                // Standing contact does not hurt a player sliding down a slope, and a missing
                // state manager counts as not sliding.
                if (controllerStateManager == null || controllerStateManager.State != CharacterState.SLOPE_SLIDING) 
                {
                    HandleCollision(m_CollidingPlayer, null);
                }
            }

            if (m_CollisionManager != null) 
            {
                // Picks a pusher that is moving horizontally: the left Draggable if its x velocity
                // is non-zero, otherwise the right one if its x velocity is non-zero, otherwise
                // none.
                Draggable vehicle = m_CollisionManager.LeftDraggable;
                if (vehicle == null || vehicle.Velocity.x == 0) 
                {
                    vehicle = m_CollisionManager.RightDraggable;
                    if (vehicle != null) 
                    {
                        if (vehicle.Velocity.x == 0) 
                        {
                            vehicle = null;
                        }
                    }
                }

                if (vehicle != null) 
                {
                    Collider playerCollider = vehicle.collider;
                    if (playerCollider != null) 
                    {
                        HitBox hitBox = m_ColliderObjectsManager.GetColliderComponent<HitBox>(playerCollider);
                        // Only vehicle hit boxes produce vehicle collisions here.
                        if (hitBox != null && hitBox.m_VehicleHitBox) 
                        {
                            HandleCollision(hitBox, m_PlayerVehicleCollisionListener);
                        }
                    }
                }
            }
        }

        // Particle contacts last for a single Update, since particles send no exit message to
        // clear them.
        if (m_ParticleCollided) 
        {
            m_CollidingPlayer = null;
            m_ParticleCollided = false;
        }
    }

    private void OnTriggerEnter(Collider otherCollider)
    {
        if (IsEnabled) 
        {
            if (otherCollider.CompareTag("Player")) 
            {
                // The instance is fetched here as well, for a trigger that arrives before Start
                // has run.
                if (m_ColliderObjectsManager == null) 
                {
                    m_ColliderObjectsManager = ColliderObjectsManager.Instance;
                }

                m_CollidingPlayer = m_ColliderObjectsManager.GetColliderComponent<HitBox>(otherCollider);
            }
        }
    }

    private void OnTriggerExit(Collider otherCollider)
    {
        // The IsEnabled flag is not checked here, so leaving the trigger always clears the
        // contact.
        if (otherCollider.CompareTag("Player")) 
        {
            m_CollidingPlayer = null;
        }
    }

    private void EnemyKilledEvent()
    {
        m_CollidingPlayer = null;
    }

    private void PlayerDiedEvent(GameEventData data)
    {
        m_CollidingPlayer = null;
    }

    private void OnParticleCollision(GameObject otherObject)
    {
        if (otherObject.CompareTag("Player")) 
        {
            m_CollidingPlayer = m_ColliderObjectsManager.GetColliderComponent<HitBox>(otherObject);
            // When the object itself is not registered, a HitBox is searched for among its
            // children.
            if (m_CollidingPlayer == null) 
            {
                m_CollidingPlayer = otherObject.GetComponentInChildren<HitBox>();
            }

            m_ParticleCollided = true;
        }
    }

    public void RegisterPlayerGeneralCollisionListener(PlayerCollisionEvent listener)
    {
        m_PlayerCollisionListener += listener;
    }

    public void RegisterExplosionCollisionListener(PlayerCollisionEvent listener)
    {
        m_ExplosionCollisionListener += listener;
    }

    public void RegisterPlayerAboveCollisionListener(PlayerCollisionEvent listener)
    {
        m_PlayerAboveCollisionListener += listener;
    }

    public void RegisterPlayerBelowCollisionListener(PlayerCollisionEvent listener)
    {
        m_PlayerBelowCollisionListener += listener;
    }

    public void RegisterPlayerSideCollisionListener(PlayerCollisionEvent listener)
    {
        m_PlayerSideCollisionListener += listener;
    }

    public void RegisterPlayerVehicleCollisionListener(PlayerCollisionEvent listener)
    {
        m_PlayerVehicleCollisionListener += listener;
    }

    /// <summary>
    /// Classifies the contact by the point of the player's bounds closest to this position. More
    /// than 0.5 units above or below counts as above or below, and anything within that band is a
    /// side hit. For example, a closest y of 1.2 against a center y of 0.5 differs by 0.7, so it
    /// counts as above. Vehicle hit boxes bypass this and use the vehicle listener.
    /// </summary>
    public void CollidesWithPlayer(HitBox playerHitBox)
    {
        if (!playerHitBox.m_VehicleHitBox)
        {
            Vector3 closestPoint = playerHitBox.collider.ClosestPointOnBounds(transform.position);
            Vector3 center = transform.position;
            bool collidesInOtherAxis = Mathf.Abs(closestPoint.y - center.y) > 0.5f;
            if (collidesInOtherAxis) 
            {
                if (closestPoint.y > center.y) 
                {
                    CollidesFromAbove(playerHitBox);
                } 
                else
                {
                    CollidesFromBelow(playerHitBox);
                }
            }
            else 
            {
                CollidesWithSides(playerHitBox);
            }
        } 
        else 
        {
            HandleCollision(playerHitBox, m_PlayerVehicleCollisionListener);
        }
    }

    public void CollidesWithSides(HitBox playerHitBox)
    {
        HandleCollision(playerHitBox, m_PlayerSideCollisionListener);

        // After a side hit the enemy turns around when the player is on the side it is walking
        // toward, which shows as a positive dot product of facing and offset.
        if (m_Input != null && 
            Vector3.Dot(m_Transform.right * m_Input.m_HorizontalDirection, playerHitBox.transform.position - m_Transform.position) > 0)
        {
            m_Input.SwitchHorizontalDirection();
        }
    }

    public void CollidesFromAbove(HitBox playerHitBox)
    {
        HandleCollision(playerHitBox, m_PlayerAboveCollisionListener);
    }

    public void CollidesFromBelow(HitBox playerHitBox)
    {
        HandleCollision(playerHitBox, m_PlayerBelowCollisionListener);
    }

    /// <summary>
    /// Explosion listeners receive a null hit box, and no damage or ignore logic runs.
    /// </summary>
    public void CollidesWithExplosion()
    {
        if (m_ExplosionCollisionListener != null) 
        {
            m_ExplosionCollisionListener(null);
        }
    }

    private void HandleCollision(HitBox playerHitBox, PlayerCollisionEvent listener)
    {
        if (IsEnabled) 
        {
            // Order matters: damage state and the success flag are reset, then the specific
            // listener may set InteractionWasSuccessful (EnemyHealth.Damage does so through the
            // manager passed to it), then damage is decided, and then the ignore window may start.
            m_DamageToPlayerManager.ResetDamagePlayer();
            InteractionWasSuccessful = false;
            if (listener != null) 
            {
                listener(playerHitBox);
            }

            // Damage is skipped only when the window is running and the hit box is the same one,
            // so other hit boxes are still damaged.
            if (m_IgnoreTimer <= 0 || playerHitBox != m_IgnorePlayer) 
            {
                m_DamageToPlayerManager.DoDamagePlayer(playerHitBox);
            }

            // A success restarts the window even if this hit did no damage.
            if (InteractionWasSuccessful) 
            {
                m_IgnoreTimer = m_IgnoreTime;
                m_IgnorePlayer = playerHitBox;
            }

            if (m_PlayerCollisionListener != null) 
            {
                m_PlayerCollisionListener(playerHitBox);
            }
        }
    }
}

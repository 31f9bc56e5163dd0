/*
 * Links a character's collider object to that character's health, and routes trigger contacts and
 * incoming damage to it. Start finds the owning controller among the parents, registers each of
 * its own colliders with the ColliderObjectsManager singleton, picks a health source, and
 * subscribes to player respawn. OnTriggerEnter branches on the other collider's tag: spikes cause
 * damage or are handed to a collision manager, enemies are handed on for vehicle hit boxes, and
 * squash triggers stop upward movement. Damage forwards to whichever of the two health types was
 * found.
 */
using UnityEngine;
using UnityEngine.Events;

public class HitBox : MonoBehaviour
{
    /// <summary>
    /// When true, enemy-tagged contacts go to the enemy's collision manager and the squash checks
    /// are skipped.
    /// </summary>
    public bool m_VehicleHitBox;

    /// <summary>
    /// Holds either a SimpleHealth or a NewSimpleHealth; callers test which one at run time.
    /// </summary>
    UnityEngine.MonoBehaviour simplehealth;
    UnityEngine.MonoBehaviour hero;

    private ColliderObjectsManager m_ColliderObjectsManager;
    private Collider[] m_Colliders;

    public UnityEngine.MonoBehaviour Hero
    {
        get { return hero; }
        set
        {
            // Values of any other type are ignored, and the previous hero stays in place.
            if (value is RaycastCharacterController || value is NewRaycastCharacterController)
            {
                hero = value;
            }
        }
    }

    public NewSimpleHealth Health
    {
        // Yields null both when no health was found and when the health is the older SimpleHealth.
        get 
        {
            if (simplehealth is NewSimpleHealth)
            {
                return simplehealth as NewSimpleHealth;
            }

            return null;
        }
    }

    void Start()
    {
        // The older controller type is searched first; the newer one only when no older one exists
        // up the hierarchy.
        hero = GetComponentInParent<RaycastCharacterController>();
        if (hero == null)
        {
            hero = GetComponentInParent<NewRaycastCharacterController>();
        }

        m_Colliders = GetComponents<Collider>();

        // Registration lets other code map these colliders back to this hit box; if there is no
        // manager, nothing is registered and spike contacts are ignored.
        m_ColliderObjectsManager = ColliderObjectsManager.Instance;
        if (m_ColliderObjectsManager != null)
        {
            foreach (Collider col in m_Colliders)
            {
                m_ColliderObjectsManager.RegisterComponent(col, this);
            }
        }

        if (hero != null)
        {
            if (hero is RaycastCharacterController)
            {
                simplehealth = (hero as RaycastCharacterController).Health;
            }
            else
            {
                simplehealth = (hero as NewRaycastCharacterController).ComponentCache.RetrieveComponent<NewSimpleHealth>();
            }
        }
        else
        {
            // Without a controller, the nearest NewSimpleHealth among the parents is used, which
            // may be null.
            simplehealth = GetComponentInParent<NewSimpleHealth>();
        }

		EventManager.Instance.RegisterListener( GameEventType.e_PlayerRespawn, new EventManager.GameEventDelegate( ResetCollider ) );
    }

    void OnTriggerEnter(Collider other)
    {
        // With the older health, the spike's registered DamageAmount is applied directly;
        // otherwise the spike's own PlayerCollisionManager decides what happens.
        if (other.CompareTag("Spikes"))
        {
            if (m_ColliderObjectsManager != null)
            {
                if (simplehealth is SimpleHealth)
                {
                    (simplehealth as SimpleHealth).Damage(
                        m_ColliderObjectsManager.GetColliderComponent<DamageAmount>(other).m_DamageAmount,
                        1);
                }
                else
                {
                    PlayerCollisionManager playerCollisionManager = m_ColliderObjectsManager.GetColliderComponent<PlayerCollisionManager>(other);
                    if (playerCollisionManager != null)
                    {
                        playerCollisionManager.CollidesWithPlayer(this);
                    }
                }
            }
        }
        else if (m_VehicleHitBox && other.CompareTag("Enemy"))
        {
            PlayerCollisionManager playerCollisionManager = m_ColliderObjectsManager.GetColliderComponent<PlayerCollisionManager>(other);
            if (playerCollisionManager != null)
            {
                playerCollisionManager.CollidesWithPlayer(this);
            }
        }
        else if (!m_VehicleHitBox)
        {
            // Squash triggers only act on the newer controller; an upward velocity is cancelled,
            // while falling or resting characters are left alone.
            if (other.CompareTag("Squashing") &&
                hero is NewRaycastCharacterController)
            {
                NewRaycastCharacterController raycastController = (NewRaycastCharacterController)hero;
                if (raycastController.Velocity.y > 0)
                {
                    raycastController.StopVerticalMovement();
                }
            }
            else if (other.CompareTag("SquashingImmediate") &&
                     hero is NewRaycastCharacterController)
            {

                NewRaycastCharacterController raycastController = (NewRaycastCharacterController)hero;
                if (raycastController.Velocity.y > 0)
                {
                    raycastController.StopVerticalMovement();
                }

                // The immediate variant also flags a squash death on the character's
                // CollisionManager, if the cache holds one.
                CollisionManager collisionManager = raycastController.ComponentCache.RetrieveComponent<CollisionManager>();
                if (collisionManager != null)
                {
                    collisionManager.SquashDeath = true;
                }
            }
        }
    }

    public bool Damage(int amount, float direction)
    {
        return Damage(amount, direction, false);
    }

    /// <summary>
    /// Returns the health component's result, or false when no health was found; isBurning reaches
    /// only NewSimpleHealth, because SimpleHealth receives just the amount and direction.
    /// </summary>
    public virtual bool Damage(int amount, float direction, bool isBurning)
    {
        if (simplehealth != null)
        {
            if (simplehealth is SimpleHealth)
            {
                return (simplehealth as SimpleHealth).Damage(amount, direction);
            }
            else
            {
                return (simplehealth as NewSimpleHealth).Damage(amount, direction, false, isBurning);
            }
        }

        return false;
    }

	/// <summary>
	/// Turning each collider off and on again clears its current trigger contacts, so overlaps can
	/// be reported again after the player respawns.
	/// </summary>
	private void ResetCollider(GameEventData data)
	{
		foreach( Collider col in m_Colliders )
		{
			col.enabled = false;
			col.enabled = true;
		}
	}
}

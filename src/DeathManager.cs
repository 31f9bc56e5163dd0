using UnityEngine;
using System.Collections;

/// <summary>
/// Kills the enemy when the player hits the enemy with any attack i.e. punch, slidekick, jump or vehicle.
/// </summary>
public class DeathManager : MonoBehaviour
{
    public GameObject m_RootGameObject;             // The GameObject tagged as Enemy in this enemy's hierarchy to be disabled when this enemy is killed.
    public AudioClip m_EnemyDamageSound;            // Sound to play when enemy damaged but still alive.
    public AudioClip m_DeathSound;                  // Sound to play on death.
    public GameObject m_DeathParticlesPrefab;       // Particles to play on death.
    public Transform m_ParticlesSpawnPoint;         // Transform to spawn particles at on death.
    public GameObject m_CoinPrefab;                 // Coin that spawns when this object is killed.

    private Renderer[] m_Renderers;                 // The renderers on this enemy.
    private GameEvent m_EnemyDeathEvent;            // The event triggered when player kills an enemy.
    private Projector m_BlobShadow;                 // Projector for the blob shadow.
    private EventManager m_EventManager;            // The event manager within the level.
    private CustomAudioSource m_AudioSource;        // Audio source for sound effects on this enemy.
    private PlayerCollisionManager m_PlayerCollisionManager;    // Handles collision events between the player and this object.
    private Collider[] m_Colliders;                 // Colliders of this game object.
    /// <summary>
    /// Cleared in the next Update after the colliders are switched off.
    /// </summary>
    private bool m_HasBeenKilled;                   // Has an enemy been killed within the last frame? Used to disable colliders in the next frame.
    private VehicleWeapon[] m_Weapons;              // Vehicle weapons of this game object.

	// Use this for initialization.
	private void Start () 
    {
        // The blob shadow component.
        m_BlobShadow = GetComponentInChildren<Projector>();

        // Instantiate the coin and death particle to the pool.
        ObjectPool.Instance.RegisterPrefab(m_CoinPrefab, 5);
        ObjectPool.Instance.RegisterPrefab(m_DeathParticlesPrefab, 3);

        // Save components to local variable for faster access.
        m_Renderers = GetComponentsInChildren<Renderer>();

        // Cache the enemy death event.
        m_EnemyDeathEvent = new GameEvent();
        EnemyDeathEventData enemyDeathEventData = new EnemyDeathEventData();
        // m_Enemy is left unset here, so listeners get no enemy reference from this component.
        m_EnemyDeathEvent.m_Type = GameEventType.e_PlayerKilledEnemy;
        m_EnemyDeathEvent.m_Data = enemyDeathEventData;

        // Find the root GameObject for this enemy.
        FindRootGameObject();

        // Get reference to the event manager within this level.
        m_EventManager = EventManager.Instance;

        // Get reference to the custom audio source for sound effects.
        m_AudioSource = GetComponent<CustomAudioSource>();

        // Find the enemy's health
        EnemyHealth health = GetComponent<EnemyHealth>();
        // Requires EnemyHealth on the same object, otherwise Start throws here.
        health.RegisterEnemyDamagedEvent(EnemyDamagedEvent);
        health.RegisterEnemyKilledEvent(EnemyKilledEvent);       
        health.RegisterEnemyRespawnedEvent(EnemyRespawnedEvent);

        // Get all the colliders on this enemy.
        m_Colliders = GetComponentsInChildren<Collider>();

        // Get reference to this gameobject's player collision manager.
        m_PlayerCollisionManager = GetComponentInChildren<PlayerCollisionManager>();

        // Get references to this gameobject's vehicle weapons.
        m_Weapons = GetComponentsInChildren<VehicleWeapon>();
	}
    // Update 
    private void Update()
    {
        // Disable the colliders at end of frame since death event occurs in level controller.
        if (m_HasBeenKilled)
        {
            foreach (Collider collider in m_Colliders)
            {
                collider.enabled = false;
            }
            // Colliders are turned off one Update later, not in the frame of the kill, so the
            // level controller can still map colliders to objects during the death event.
            m_HasBeenKilled = false;
        }
    }


    // Tries to find the root game object for the GameObject that holds this script.
    private void FindRootGameObject()
	{
		if (m_RootGameObject == null)
		{
			Transform searchedTransform = transform;
			
			// Search the game object's hierarchy from the bottom to the top.
			do
			{
                if (searchedTransform.CompareTag("Enemy"))
				{
					m_RootGameObject = searchedTransform.gameObject;
				}
				
				searchedTransform = searchedTransform.parent;
			}
			while (searchedTransform != null);
		}
	}

    // EnemyHealth calls this event when this enemy is damaged.
    // Plays enemy damaged noises
    private void EnemyDamagedEvent()
    {
        // Audio: play hit sound.
        if (m_AudioSource != null)
        {
            m_AudioSource.PlayOneShot(m_EnemyDamageSound);
        }
    }

    // EnemyHealth calls this event when this enemy is killed.
    // Begins the death coroutine.
    private void EnemyKilledEvent()
    {
        // Disable weapons so that the player doesn't take damage when they hit an enemy while this enemy is dead.
        if (m_Weapons != null)
        {
            foreach (VehicleWeapon weapon in m_Weapons)
            {
                weapon.IsDead = true;
            }
        }

        // Set a flag to turn off colliders at the end of frame since this object is killed from level controller using objects -> colliders manager.
        m_HasBeenKilled = true;
        StartCoroutine(DoDie());
    }

    private void EnemyRespawnedEvent()
    {
        // Undo any changes made when killed i.e. weapons, colliders, hitbox, renderer and blob shadow.
		if (m_Weapons != null)
		{
			foreach (VehicleWeapon weapon in m_Weapons)
			{
				weapon.IsDead = false;
			}
		}

        // m_Colliders includes disabled children found at Start, and all of them are re-enabled on
        // respawn.
        foreach (Collider collider in m_Colliders)
        {
            collider.enabled = true;
        }
        if (m_Renderers != null)
        {
            foreach (Renderer renderer in m_Renderers)
            {
                renderer.enabled = true;
            }
        }
        if (m_BlobShadow != null)
        {
            m_BlobShadow.enabled = true;
        }
        if (m_PlayerCollisionManager != null)
        {
            m_PlayerCollisionManager.IsEnabled = true;
        }
    }

    // Kill the enemy, play the death noises, vanish the enemy and disable the enemy root gameobject.
    private IEnumerator DoDie()
    {
        // Send death event.
        if (m_EventManager != null)
        {
            m_EventManager.SendEvent(m_EnemyDeathEvent);
        }

        // Disable player collision.
        if (m_PlayerCollisionManager != null)
        {
            // Player collisions stop immediately, while the colliders stay on until the next
            // Update.
            m_PlayerCollisionManager.IsEnabled = false;
        }

        // Audio: stop all sounds, then play the destroy sound.
        if (m_AudioSource != null)
        {
            m_AudioSource.StopAllSounds();
            m_AudioSource.PlayOneShot(m_DeathSound);
        }

        // Play the particle effect, but don't burn the universe if we lose our reference to it (probably because we're not in the game scene).
        if (m_ParticlesSpawnPoint)
        {
            if (m_DeathParticlesPrefab)
            {
                ObjectPool.Instance.Instantiate(m_DeathParticlesPrefab, m_ParticlesSpawnPoint.transform.position, Quaternion.identity);
            }

            // Instantiate a coin if it isn't null.
            if (m_CoinPrefab)
            {
                ObjectPool.Instance.Instantiate(m_CoinPrefab, m_ParticlesSpawnPoint.transform.position, Quaternion.identity).GetComponentInChildren<Collectable>().RegisterCoinInProgression();
            }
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

        // Wait for destroy animation (sound effect) to finish
        if (m_DeathSound != null)
        {
            // With no death sound, the root deactivates in the same frame.
            yield return new WaitForSeconds(m_DeathSound.length);
        }

        // Kill the enemy
        m_RootGameObject.SetActive(false);
    }
}

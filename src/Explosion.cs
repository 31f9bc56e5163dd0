/*
 * Pooled explosion: each enable plays a sound, spawns a pooled effect at its pose and turns its
 * collider on. It turns the collider off once m_ExplosionEffectTime seconds have passed and
 * deactivates itself at m_ExplosionLifeTime, counting with FrameTimeManager.FrameTime. While the
 * collider is on, objects tagged Enemy that enter it get CollidesWithExplosion through their
 * PlayerCollisionManager.
 */
using UnityEngine;

public class Explosion : MonoBehaviour 
{
	public float m_ExplosionEffectTime = 0.1f;
	public bool m_HitsEnemies;
	
	public AudioClip m_ExplosionSound;
	public GameObject m_ExplosionEffect;
	public float m_ExplosionLifeTime;

	private float m_Timer;

	private Transform m_Transform;
	private CustomAudioSource m_AudioSource;
	private ObjectPool m_ObjectPool;
	private ColliderObjectsManager m_ColliderObjectsManager;

	private Collider m_Collider;
	
	private void Awake()
	{
		m_Transform = GetComponent<Transform>();
		m_AudioSource = GetComponent<CustomAudioSource>();
		m_Collider = collider;
	}
	
	private void Start()
	{
		m_ObjectPool = ObjectPool.Instance;
		if(m_ObjectPool != null)
		{
			// The effect must be registered before Instantiate draws it from the pool; 10 is
			// passed along with it.
			m_ObjectPool.RegisterPrefab(m_ExplosionEffect, 10);
		}
		m_ColliderObjectsManager = ColliderObjectsManager.Instance;
	}

	private void OnEnable()
	{
		if(m_Transform != null)
		{
			StartExplosion();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		// Zero means idle, so nothing counts down before the first explosion starts.
		if(m_Timer > 0.0f)
		{
			m_Timer -= FrameTimeManager.FrameTime;
			
			if(m_Timer <= 0.0f)
			{
				m_Timer = 0.0f;
				gameObject.SetActive(false);
			}
			
			// Elapsed time is lifetime minus timer; with lifetime 2 and effect time 0.1 the
			// collider goes off once the timer falls below 1.9.
			if(m_ExplosionLifeTime - m_Timer > m_ExplosionEffectTime && m_Collider.enabled)
			{
				m_Collider.enabled = false;
			}
		}
	}
	
	private void StartExplosion()
	{
		m_Timer = m_ExplosionLifeTime;

		m_AudioSource.PlayOneShotOverride(m_ExplosionSound);
		if(m_ObjectPool == null)
		{
			// Fetched here as well because the first enable happens before Start has run.
			m_ObjectPool = ObjectPool.Instance;
			if(m_ObjectPool != null)
			{
				m_ObjectPool.RegisterPrefab(m_ExplosionEffect, 10);
			}
		}
		if(m_ObjectPool != null)
		{
			m_ObjectPool.Instantiate(m_ExplosionEffect, m_Transform.position, m_Transform.rotation);
		}

		// Turned back on each time because Update switches it off after the effect window.
		m_Collider.enabled = true;
	}
	
	private void OnTriggerEnter(Collider otherCollider)
	{
		if(m_HitsEnemies && otherCollider.CompareTag("Enemy"))
		{
			if(m_ColliderObjectsManager == null)
			{
				m_ColliderObjectsManager = ColliderObjectsManager.Instance;
			}
		
			// Enemy colliders for which this lookup returns no PlayerCollisionManager are ignored.
			PlayerCollisionManager playerCollisionManager = m_ColliderObjectsManager.GetColliderComponent<PlayerCollisionManager>(otherCollider);
		
			if(playerCollisionManager != null)
			{
				playerCollisionManager.CollidesWithExplosion();
			}
		}
	}
}

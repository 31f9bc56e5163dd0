using UnityEngine;

/// <summary>
/// Health of a character driven by the older RaycastCharacterController. A hit stuns the
/// character and makes it invulnerable for a while; at zero health it dies and, after a delay,
/// reloads the scene or respawns where it started, or only sends a "Died" message.
/// </summary>
public class SimpleHealth : MonoBehaviour
{
	public int maxHealth = 3;
	
	// Seconds without damage after a hit.
	public float invulnerableTime = 2.0f;
	
	// Seconds the character is stunned by a hit that does not kill it.
	public float stunTime = 0.5f;
	
	// Seconds between death and the zero health action.
	public float dieDelay = 1.0f;
	
	public ZeroHealthAction zeroHealthAction = ZeroHealthAction.RESPAWN;
	
	// The camera following this character, set by the camera itself. Switched off while dead.
	public CameraFollow4 m_Camera;
	
	private int m_Health;
	private float m_InvulnerableTimer;
	private float m_DieTimer;
	private bool m_IsDead;
	
	private RaycastCharacterController m_Controller;
	private Vector3 m_RespawnPosition;
	
	private EventManager m_EventManager;
	private GameEvent m_HitEvent;
	private GameEvent m_DiedEvent;
	private GameEvent m_RespawnEvent;
	
	public bool IsInvulnerable
	{
		get { return m_InvulnerableTimer > 0; }
	}
	
	public void ResetHealth()
	{
		m_Health = maxHealth;
	}
	
	private void Awake()
	{
		ResetHealth();
	}
	
	private void Start()
	{
		m_Controller = GetComponent<RaycastCharacterController>();
		m_RespawnPosition = transform.position;
		
		m_EventManager = EventManager.Instance;
		
		PlayerEventData playerEventData = new PlayerEventData();
		playerEventData.m_Player = m_Controller;
		
		m_HitEvent = new GameEvent();
		m_HitEvent.m_Type = GameEventType.e_PlayerHit;
		m_HitEvent.m_Data = playerEventData;
		
		m_DiedEvent = new GameEvent();
		m_DiedEvent.m_Type = GameEventType.e_PlayerDied;
		m_DiedEvent.m_Data = playerEventData;
		
		m_RespawnEvent = new GameEvent();
		m_RespawnEvent.m_Type = GameEventType.e_PlayerRespawn;
		m_RespawnEvent.m_Data = playerEventData;
	}
	
	private void Update()
	{
		if(m_InvulnerableTimer > 0)
		{
			m_InvulnerableTimer -= FrameTimeManager.FrameTime;
		}
		
		if(m_DieTimer > 0)
		{
			m_DieTimer -= FrameTimeManager.FrameTime;
			if(m_DieTimer <= 0)
			{
				DoZeroHealthAction();
			}
		}
	}
	
	/// <summary>
	/// Takes the amount (its absolute value) off the health unless the character is invulnerable
	/// or already dead. The character is knocked back away from the direction (the side the hit
	/// came from, -1 or 1). Returns whether the damage was taken.
	/// </summary>
	public bool Damage(int amount, float direction)
	{
		if(m_IsDead || IsInvulnerable)
		{
			return false;
		}
		
		SendEvent(m_HitEvent);
		
		m_Health -= Mathf.Abs(amount);
		if(m_Health <= 0)
		{
			Die();
		}
		else
		{
			m_Controller.Stun(stunTime, direction);
			m_InvulnerableTimer = invulnerableTime;
		}
		return true;
	}
	
	// Kills the character whatever its health. A character already dead is left alone.
	public void Die()
	{
		if(m_IsDead)
		{
			return;
		}
		m_Health = 0;
		m_IsDead = true;
		
		// The message path leaves everything else to the components with a "Died" method.
		if(zeroHealthAction == ZeroHealthAction.SEND_MESSAGE_DIED)
		{
			SendMessage("Died", SendMessageOptions.DontRequireReceiver);
			return;
		}
		
		SendEvent(m_DiedEvent);
		
		// The character lies stunned until the action is taken.
		m_Controller.Stun(dieDelay);
		if(m_Camera != null)
		{
			m_Camera.enabled = false;
		}
		// A delay of 0 still waits for the next Update, so the action never runs inside the hit.
		m_DieTimer = dieDelay > 0 ? dieDelay : float.Epsilon;
	}
	
	private void DoZeroHealthAction()
	{
		switch(zeroHealthAction)
		{
		case ZeroHealthAction.RELOAD_SCENE:
			Application.LoadLevel(Application.loadedLevel);
			break;
		case ZeroHealthAction.RESPAWN:
			transform.position = m_RespawnPosition;
			m_Controller.Reset();
			ResetHealth();
			m_IsDead = false;
			// A fresh invulnerability window starts after respawn.
			m_InvulnerableTimer = invulnerableTime;
			
			if(m_Camera != null)
			{
				m_Camera.enabled = true;
				m_Camera.Reset();
			}
			SendEvent(m_RespawnEvent);
			break;
		}
	}
	
	private void SendEvent(GameEvent gameEvent)
	{
		// Only the player's health reports to the event bus.
		if(m_EventManager != null && CompareTag("Player"))
		{
			m_EventManager.SendEvent(gameEvent);
		}
	}
}

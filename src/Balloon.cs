/*
 * Runs a balloon attached to a character controller through four states: idle and hidden, blowing
 * up, inflated with a life timer, and shrinking away. BlowUp starts inflation from idle, PutAway
 * starts shrinking, and Explode returns any active balloon to idle, with or without a pop effect.
 * Each frame Update advances the state using the controller's frame time, then overlap-tests the
 * sphere to find blocked directions, pop on hazards or deep overlap, and push the controller down
 * when something sits between it and the balloon top. LateUpdate separately eases the local height
 * toward an open or closed position, and Disable and Enable save and restore the balloon through
 * out parameters.
 */
using UnityEngine;

public class Balloon : MonoBehaviour
{
	public float m_LifeTime = 10;
	/// <summary>
	/// Set to m_LifeTime on full inflation and counted down by frame time; the balloon pops when it
	/// reaches zero.
	/// </summary>
	float m_LifeTimer = 0;
	
	public float m_MaxScale = 3.0f;
	/// <summary>
	/// Scale actually reached when growth stopped, used as the upper end of the reshrink
	/// interpolation.
	/// </summary>
	float m_MaxScaleReached = 0.0f;

	public float m_GrowthSpeed = 1.0f;
	public float m_PutAwaySpeed = 3.0f;
	public float m_ReshrunkScale = 1.0f;
	public bool m_BalloonReshrinks = true;
	
	/// <summary>
	/// Serves twice: how close to max scale counts as fully grown, and how small counts as fully
	/// put away.
	/// </summary>
	public float m_GrowthThreshold = 0.05f;
	/// <summary>
	/// Contact offsets no larger than this along an axis do not block that axis.
	/// </summary>
	public float m_CollisionNoiseThreshold = 0.1f;
	/// <summary>
	/// Fraction of the world radius the balloon may sink into a solid before popping: with 0.5 and
	/// world radius 2, a contact point closer than 1 pops it.
	/// </summary>
	public float m_CollisionOverlapAllowed = 0.5f;
	
	public float m_MomentumInX = 1.0f;
	public float m_MomentumInY = 1.0f;
	
	public GameObject m_ExplosionParticles;
	
	/// <summary>
	/// Sign of the blocked side found this frame (-1, 0 or 1); cleared and rebuilt on every Update.
	/// </summary>
	public int m_VerticalForbiddenDirection;
	public int m_HorizontalForbiddenDirection;
	
	public float m_BalloonVerticalOffsetSpeed = 1.0f;
	
	public enum BalloonState
	{
		e_Idle,
		e_BlowingUp,
		e_Normal,
		e_PutAway
	}
	BalloonState m_CurrentState = BalloonState.e_Idle;
	
	public AudioClip m_BalloonInflatedSound;
	public AudioClip m_BalloonDeflatedSound;
	public AudioClip m_BalloonCollisionSound;
	public AudioClip m_BalloonPopSound;
	/// <summary>
	/// Whether a solid contact existed last frame, so the collision sound plays only when contact
	/// begins.
	/// </summary>
	bool m_PreviousBalloonCollides = false;
	
	public float m_BalloonClosedVerticalPositionOffset = 0.0f;
	
	/// <summary>
	/// Open is the scene-placed local height; closed adds the configured offset to it.
	/// </summary>
	float m_BalloonClosedY;
	float m_BalloonOpenY;
	
	bool m_BalloonOpen = false;
	bool m_PreviousBalloonOpen = false;
	
	Vector3 m_NewPosition;
	
	Renderer m_Renderer;
	
	/// <summary>
	/// Typed as MonoBehaviour because it may hold either controller type; frame time is read from
	/// whichever one it is.
	/// </summary>
	MonoBehaviour m_Controller;
	
	/// <summary>
	/// Handed to platforms on contact, marked with the BALLOON direction.
	/// </summary>
	RaycastCollider m_RaycastCollider;
	int m_CollisionLayer;
	
	/// <summary>
	/// The renderer is fetched lazily so this works even before Start has run.
	/// </summary>
	public bool IsEnabled
	{
		get
		{
			if(m_Renderer == null)
			{
				m_Renderer = GetComponent<Renderer>();
			}
			
			return m_Renderer != null ? m_Renderer.enabled : false;
		}
	}
	
	// Use this for initialization
	void Start()
	{
		// Turns the layer index into a one-bit mask for the physics queries.
		m_CollisionLayer = 1 << LayerMask.NameToLayer("Default");
		
		// Starts hidden, non-colliding and at zero scale, matching the idle state.
		renderer.enabled = false;
		collider.enabled = false;
		KGFUtility.SetScaleRecursively(transform, Vector3.zero);
		
		// Snaps to the closed height so the first inflation rises toward the open height.
		m_BalloonOpenY = transform.localPosition.y;
		m_BalloonClosedY = m_BalloonOpenY + m_BalloonClosedVerticalPositionOffset;
		m_NewPosition = transform.localPosition;
		m_NewPosition.y = m_BalloonClosedY;
		transform.localPosition = m_NewPosition;
		
		m_Renderer = GetComponent<Renderer>();
		
		// Falls back to NewRaycastCharacterController; if neither is found, frame time stays zero
		// and no state advances.
		m_Controller = GetComponentInParent<RaycastCharacterController>();
		
		if(m_Controller == null)
			m_Controller = GetComponentInParent<NewRaycastCharacterController>();
		
		m_RaycastCollider = new RaycastCollider();
		m_RaycastCollider.direction = RC_Direction.BALLOON;
		m_RaycastCollider.transform = transform;
		
		if(ObjectPool.Instance != null)
		{
			// Registers the explosion prefab so Explode can take instances from the pool.
			ObjectPool.Instance.RegisterPrefab(m_ExplosionParticles, 3);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		float dTime =
			m_Controller is RaycastCharacterController ? ((RaycastCharacterController)m_Controller).RealFrameTime :
			m_Controller is NewRaycastCharacterController ? ((NewRaycastCharacterController)m_Controller).RealFrameTime :
			0.0f;
		
		switch(m_CurrentState)
		{
		case BalloonState.e_BlowingUp:
			// Lerping toward max each frame gives fast-then-slow growth that never quite reaches
			// max, hence the threshold: with max 3 and threshold 0.05, growth ends once X scale
			// reaches 2.95.
			KGFUtility.SetScaleRecursively(transform, Vector3.Lerp(transform.localScale, Vector3.one * m_MaxScale, m_GrowthSpeed * dTime));
			if(transform.localScale.x >= m_MaxScale - m_GrowthThreshold)
			{
				m_LifeTimer = m_LifeTime;
				m_CurrentState = BalloonState.e_Normal;
				m_MaxScaleReached = transform.localScale.x;
				// Collision turns on only once fully grown; PutAway and Explode turn it off again.
				collider.enabled = true;
			}
			break;

		case BalloonState.e_Normal:
			m_LifeTimer -= dTime;
			if(m_BalloonReshrinks)
			{
				// Shrinks linearly with remaining life: reached 2.95, reshrunk 1, life 10 and
				// timer 5 give 1 + 1.95 × 0.5 = 1.975.
				KGFUtility.SetScaleRecursively(transform, Vector3.one * (m_ReshrunkScale + (m_MaxScaleReached - m_ReshrunkScale) * (m_LifeTimer / m_LifeTime)));
			}

			if(m_LifeTimer <= 0)
			{
				Explode(true);
			}
			break;

		case BalloonState.e_PutAway:
			// At the threshold Explode(false) hides the balloon with no sound or particles.
			KGFUtility.SetScaleRecursively(transform, Vector3.Lerp(transform.localScale, Vector3.zero, m_PutAwaySpeed * dTime));
			if(transform.localScale.x <= m_GrowthThreshold)
			{
				Explode(false);
			}
			break;
		}
		
		// Blocked sides are rebuilt only from this frame's contacts.
		m_HorizontalForbiddenDirection = 0;
		m_VerticalForbiddenDirection = 0;
		
		bool newCollides = false;
		
		// Every state but idle tests contacts, including growing and shrinking while the collider
		// itself is still disabled.
		if(m_CurrentState != BalloonState.e_Idle)
		{
			// Requires a SphereCollider; world radius uses the lossy X scale only.
			SphereCollider sphereCollider = (SphereCollider)collider;
			Collider[] hits = Physics.OverlapSphere(transform.position, sphereCollider.radius * transform.lossyScale.x, m_CollisionLayer);
			
			foreach(Collider hit in hits)
			{
				// Spikes or enemies pop the balloon, and the loop still runs over the remaining
				// hits.
				if (hit.tag == "Spikes" || hit.tag == "Enemy")
				{
					Explode(true);
				}
				else if(hit.isTrigger || hit.gameObject == gameObject || hit.gameObject.tag == "Player")
				{
					// Triggers, the balloon's own collider and the player neither block nor pop
					// it.
					continue;
				}
				else
				{
					newCollides = true;
					
					Vector3 closestPoint;
					if(hit.transform.localEulerAngles.z % 90 == 0) //If the platform is flat we do not need to raycast
					{
						// Rotations that are multiples of 90 degrees keep the bounds tight, so the
						// bounds point is close enough.
						closestPoint = hit.ClosestPointOnBounds(transform.position);
					}
					else //If the platform is not flat, we need to raycast to be able to calculate the collisions effectively
					{
						float raycastAngle = 10.0f;
						Vector3 initialRaycastDir = Vector3.up;
						Vector3 raycastDir = initialRaycastDir;
						float minDistance = float.PositiveInfinity;
						// If no ray reaches this collider the centre stays as the contact point,
						// giving zero offset, which the deep-overlap check below treats as fully
						// sunk.
						closestPoint = transform.position;
						// 360 / 10 = 36 rays, 10 degrees apart around Z, keeping the nearest hit
						// on this collider.
						int n = (int)(360.0f / raycastAngle);
						for(int i=0; i<n; i++)
						{
							if(sphereCollider.radius * transform.lossyScale.x > 0.0f)
							{
								RaycastHit rh;
								Physics.Raycast(transform.position, raycastDir, out rh, sphereCollider.radius * transform.lossyScale.x, m_CollisionLayer);
								
								// A missed ray leaves the hit with no collider, so it never
								// matches.
								if(rh.collider == hit && rh.distance < minDistance)
								{
									closestPoint = rh.point;
									minDistance = rh.distance;
								}
								
								raycastDir = Quaternion.Euler(new Vector3(0, 0, raycastAngle)) * raycastDir;
							}
						}
					}
					
					Vector3 diff = closestPoint - transform.position;
					float dx = diff.x;
					float dy = diff.y;
					
					// A contact at (0.3, -0.05) with threshold 0.1 blocks +X only; the small Y
					// offset is ignored.
					if(Mathf.Abs(dx) > m_CollisionNoiseThreshold)
					{
						m_HorizontalForbiddenDirection = (int)Mathf.Sign(dx);
					}
					
					if(Mathf.Abs(dy) > m_CollisionNoiseThreshold)
					{
						m_VerticalForbiddenDirection = (int)Mathf.Sign(dy);
					}
					
					//Destroy balloon if it enters too much in an object
					if(diff.magnitude < (1.0f - m_CollisionOverlapAllowed) * sphereCollider.radius * transform.lossyScale.x)
					{
						Explode(true);
					}
					
					//Play sound
					if(newCollides && !m_PreviousBalloonCollides)
					{
						// Plays only on the first contact frame, and only when fully inflated.
						if(m_CurrentState == BalloonState.e_Normal)
						{
							audio.PlayOneShot(m_BalloonCollisionSound, GameSettings.Instance.SFXVolume);
						}
					}
					
					if(hit.CompareTag("Platform"))
					{
						ColliderObjectsManager.Instance.GetColliderComponent<Platform>(hit).DoAction(m_RaycastCollider, m_Controller);
					}
				}
			}
			
			// Casts from the controller along its up axis as far as the point half the bounds
			// height above the balloon centre.
			RaycastHit[] hitsBelowBalloon = Physics.RaycastAll(m_Controller.transform.position, m_Controller.transform.up, (transform.position + transform.up * collider.bounds.size.y * 0.5f - m_Controller.transform.position).magnitude, m_CollisionLayer);
			if(hitsBelowBalloon.Length > 0)
			{
				bool isSomethingBelow = false;
				float minDist = float.PositiveInfinity;
				foreach(RaycastHit hit in hitsBelowBalloon)
				{
					// Any hit other than the balloon itself counts as something in between.
					if(hit.collider.gameObject != gameObject)
					{
						if(hit.distance < minDist)
						{
							isSomethingBelow = true;
							minDist = hit.distance;
						}
					}
				}
				
				if(isSomethingBelow)
				{
					// Marks upward blocked (same sign as dy above) and pushes the controller down
					// by speed × frame time, e.g. 1 × 0.02 = 0.02 units per frame.
					m_VerticalForbiddenDirection = 1;
					m_Controller.transform.position -= m_Controller.transform.up *  m_BalloonVerticalOffsetSpeed * dTime;
				}
			}
		}
		
		m_PreviousBalloonCollides = newCollides;
	}
	
	void LateUpdate()
	{
		float dTime =
			m_Controller is RaycastCharacterController ? ((RaycastCharacterController)m_Controller).RealFrameTime :
			m_Controller is NewRaycastCharacterController ? ((NewRaycastCharacterController)m_Controller).RealFrameTime :
			0.0f;
		
		m_NewPosition = transform.localPosition;
		if(m_BalloonOpen)
		{
			// Moves a fraction speed × frame time of the remaining gap each frame: speed 1 and
			// 0.02 s close 2%.
			m_NewPosition.y = Mathf.Lerp(m_NewPosition.y, m_BalloonOpenY, m_BalloonVerticalOffsetSpeed * dTime);
		}
		else
		{
			m_NewPosition.y = Mathf.Lerp(m_NewPosition.y, m_BalloonClosedY, m_BalloonVerticalOffsetSpeed * dTime);
		}
		transform.localPosition = m_NewPosition;
	}
	
	[ContextMenu ("Put away")]
	public void PutAway()
	{
		// Only a growing or inflated balloon can be put away, so repeat calls while shrinking do
		// nothing.
		if(m_CurrentState == BalloonState.e_Normal || m_CurrentState == BalloonState.e_BlowingUp)
		{
			audio.PlayOneShot(m_BalloonDeflatedSound, GameSettings.Instance.SFXVolume);
			m_CurrentState = BalloonState.e_PutAway;
			m_BalloonOpen = false;
			collider.enabled = false;
		}
	}
	
	[ContextMenu ("Blow up")]
	public void BlowUp()
	{
		// Only from idle, so a new balloon starts only after the previous one has popped or
		// finished shrinking; the collider waits for full growth.
		if(m_CurrentState == BalloonState.e_Idle)
		{
			audio.PlayOneShot(m_BalloonInflatedSound, GameSettings.Instance.SFXVolume);
			m_CurrentState = BalloonState.e_BlowingUp;
			renderer.enabled = true;
			m_BalloonOpen = true;
		}
	}
	
	public bool IsActivating()
	{
		return m_CurrentState == BalloonState.e_BlowingUp;
	}
	
	public void Explode(bool withParticles)
	{
		// Calls while idle do nothing, so several hits in one frame pop the balloon and play its
		// effects just once.
		if(m_CurrentState != BalloonState.e_Idle)
		{
			if(withParticles)
			{
				audio.PlayOneShot(m_BalloonPopSound, GameSettings.Instance.SFXVolume);
				if(m_ExplosionParticles != null && ObjectPool.Instance != null)
				{
					ObjectPool.Instance.Instantiate(m_ExplosionParticles, transform.position, Quaternion.identity);
				}
			}
			m_CurrentState = BalloonState.e_Idle;
			renderer.enabled = false;
			collider.enabled = false;
			KGFUtility.SetScaleRecursively(transform, Vector3.zero);
			m_BalloonOpen = false;
		}
	}
	
	/// <summary>
	/// Snapshots state, height, X scale, life timer and open flag, then hides the balloon silently;
	/// with the open flag cleared, LateUpdate eases it toward the closed height.
	/// </summary>
	public void Disable(out float lifeTimer, out float scale, out BalloonState balloonState, out float balloonHeight, out bool balloonOpen)
	{
		balloonState = m_CurrentState;
		balloonHeight = transform.localPosition.y;
		
		m_CurrentState = BalloonState.e_Idle;
		renderer.enabled = false;
		collider.enabled = false;
		scale = transform.localScale.x;
		KGFUtility.SetScaleRecursively(transform, Vector3.zero);
		lifeTimer = m_LifeTimer;
		balloonOpen = m_BalloonOpen;
		m_BalloonOpen = false;
	}
	
	/// <summary>
	/// Restores a Disable snapshot; the collider is enabled whatever state is restored, and the
	/// restored scale becomes the reshrink upper bound.
	/// </summary>
	public void Enable(float lifeTime, float scale, BalloonState balloonState, float balloonHeight, bool balloonOpen)
	{
		m_CurrentState = balloonState;
		Vector3 newLocalPosition = transform.localPosition;
		newLocalPosition.y = balloonHeight;
		transform.localPosition = newLocalPosition;
		renderer.enabled = true;
		collider.enabled = true;
		KGFUtility.SetScaleRecursively(transform, Vector3.one * scale);
		m_LifeTimer = lifeTime;
		m_MaxScaleReached = scale;
		m_BalloonOpen = balloonOpen;
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

public class Platform : MonoBehaviour
{
	public delegate void InteractionDelegate();
		
	// If the platform should reset to it's initial position when it's inactivated.
	public bool m_ResetOnInactive = false;
	
	// If the platform should parent the characters standing on it.
	public bool m_ParentOnStand = true;
	
	// If it should keep the inertia when the character gets above.
	public bool KeepsInertia { get; protected set; }
		
	// Flag for if the platform should be active or not.
	[SerializeField]
	public bool m_IsActive = true;
	public bool IsActive
	{
		get{ return m_IsActive; }
		// Tweens and the Activate/Deactivate hooks run only on an actual change. m_IsActive is
		// written afterwards, so the hooks still read the old state.
		set
		{
			if(m_IsActive != value)
			{
				if(value)
				{
					if(m_TweenManager)
						m_TweenManager.StartITweens(m_ResetOnInactive);
					Activate();
				}
				else
				{
					if(m_TweenManager)
						m_TweenManager.StopITweens(m_ResetOnInactive);
					Deactivate();
				}
			}
			m_IsActive = value;
		}
	}
	
	// Lists for saving character status.
	protected List<MonoBehaviour> m_CharactersInteracting;
	/// <summary>
	/// The three lists below run parallel to m_CharactersInteracting and must always be added to
	/// and removed from at the same index.
	/// </summary>
	protected List<MonoBehaviour> m_PlayersInteracting;
	protected List<bool> m_CharacterHasInteractedThisUpdate;
	protected List<bool> m_CharacterIsUpdatedByPlatform;
	
	// Transforms of rigidbodies interacting with platform
	protected List<Transform> m_InteractingTransforms;
	
	// Velocity of the platform.
	public Vector3 velocity { get; protected set; }
	
	// Transform component of the platform.
	public Transform myTransform { get; protected set; }
		
	private iTweenManager m_TweenManager;
	
	private float m_PreviousAngle;
	private float m_AngleChange;
	private Vector3 m_PreviousPosition;
	private Vector3 m_Translation;
	
	// Flags for if the platform overrides horizontal/vertical movement.
	public virtual bool overrideX{ get { return false; } }
	public virtual bool overrideY{ get { return false; } }
	public virtual bool overrideAnimation{ get { return false; } }
	
	// Delegates run when a character starts/stops interacting with the platform.
	// Should only be added/removed when fields are allocated.
	private InteractionDelegate m_StartInteractionDelegate;
	private InteractionDelegate m_EndInteractionDelegate;
	
	// The manager keeping track of components on objects with colliders.
	protected ColliderObjectsManager m_ColliderObjectsManager;
	public Vector3 TranslationSinceFixedUpdate { get; protected set; }
	// The translation of the platform last update.
	public Vector3 Translation
	{ get { return m_Translation; } }
	
	// Manages necessary calculations when the platform is disabled/enabled.
	private void OnEnable()
	{
		// myTransform is null on the first enable, because OnEnable runs before Start.
		if(myTransform != null)
		{
			// Re-baselines the pose so movement made while disabled is not passed on to riders as
			// one large jump.
			m_PreviousAngle = myTransform.eulerAngles.z;
			m_PreviousPosition = myTransform.position;
		}
		m_AngleChange = 0;
		m_Translation = Vector3.zero;
		RemoveInteractingCharacters();
		DoOnEnable();
	}
	
	// Override DoOnEnable in child classes for code run on enabled.
	protected virtual void DoOnEnable(){}
	
	private void OnDisable()
	{
		RemoveInteractingCharacters();
		DoOnDisable();
	}
	
	protected virtual void DoOnDisable(){}
	/// <summary>
	/// Each pass removes index 0, either through RemoveCharacter or directly, so the loop always
	/// ends. The direct path handles characters that were destroyed.
	/// </summary>
	private void RemoveInteractingCharacters()
	{
		// The lists are null until Start has run.
		if(m_CharactersInteracting != null)
		{
			while(0 < m_CharactersInteracting.Count)
			{
				MonoBehaviour character = m_CharactersInteracting[0];
				if(character != null && character.gameObject != null)
				{
					RemoveCharacter(character);
				}
				else
				{
					m_CharactersInteracting.RemoveAt(0);
					m_CharacterHasInteractedThisUpdate.RemoveAt(0);
					m_CharacterIsUpdatedByPlatform.RemoveAt(0);
				}
			}
		}
	}
	
	// The first character interacting with the platform. Null if there are none.
	public virtual MonoBehaviour FirstCharacter
	{
		get
		{
			// Returns the first player-tagged character. Non-player characters are never returned.
			if(m_PlayersInteracting.Count > 0)
			{
				return m_PlayersInteracting[0];
			}
			return null;
		}
	}
	
	// Initializes the platform, adding and saving necessary variables and components.
	private void Start()
	{
		// A kinematic rigidbody lets collision callbacks fire while keeping the physics engine
		// from moving the platform.
		if(rigidbody == null)
		{
			Rigidbody rb = gameObject.AddComponent<Rigidbody>();
			rb.isKinematic = true;
		}
		
		myTransform = transform;
		
		m_CharactersInteracting = new List<MonoBehaviour>(4);
		m_PlayersInteracting = new List<MonoBehaviour>(4);
		m_CharacterHasInteractedThisUpdate = new List<bool>(4);
		m_CharacterIsUpdatedByPlatform = new List<bool>(4);
		m_InteractingTransforms = new List<Transform>(4);
		
		m_PreviousAngle = myTransform.eulerAngles.z;
		m_PreviousPosition = myTransform.position;
		m_TweenManager = GetComponent<iTweenManager>();
		
		// Make sure the transform tag is "Platform".
		tag = "Platform";
		
		m_ColliderObjectsManager = ColliderObjectsManager.Instance;
		m_ColliderObjectsManager.RegisterComponent(collider,this);
		
		KeepsInertia = true;
		DoStart();
	}
	
	// Specifies actual velocity for platform.
	public Vector3 ActualVelocity{ get; protected set; }
	
	// Update the platform, making necessary changes and sending information to all interracting characters.
	private void Update()
	{
		if(IsActive)
		{
			int i=0;
			
			// Early update of the characters handled by the platform.
			for(; i < m_CharacterHasInteractedThisUpdate.Count;i++)
			{
				if(m_CharacterIsUpdatedByPlatform[i])
				{
					DoEarlyUpdateCharacter(m_CharactersInteracting[i]);
				}
			}
			
			for(int j = 0 ; j < m_InteractingTransforms.Count;j++)
			{
				DoEarlyUpdateTransform(m_InteractingTransforms[j]);
			}
			
			i=0;
			
			// Move the platform.
			Move();
			
			// Platform specific Update function.
			DoUpdate(FrameTimeManager.FrameTime);
			
			// Updates the translation
			UpdateTransformation();
			
			// Update all characters interacting with the platform.
			while(i < m_CharacterHasInteractedThisUpdate.Count)
			{
				MonoBehaviour character = m_CharactersInteracting[i];
				
				if(character == null)
				{
					m_CharactersInteracting.RemoveAt(i);
					m_CharacterHasInteractedThisUpdate.RemoveAt(i);
					m_CharacterIsUpdatedByPlatform.RemoveAt(i);
				}
				// Did it interact this frame and is it still alive?
				else if(character.gameObject.activeSelf && m_CharacterHasInteractedThisUpdate[i])
				{
					// Update the character.
					UpdateCharacter(character);
					if(m_CharacterIsUpdatedByPlatform[i])
					{
						DoLateUpdateCharacter(character);
					}
					
					
					// To make it possible to test the next frame if it has interracted again this frame.
					m_CharacterHasInteractedThisUpdate[i] = false;
					i++;
				}
				else // Remove the character if it wasn't updated or if it has lost connection to platform.
				{
					RemoveCharacter(character);
				}
			}
			
			for(int j = 0 ; j < m_InteractingTransforms.Count;j++)
			{
				UpdateInteractingTransform(m_InteractingTransforms[j]);
				DoLateUpdateTransform(m_InteractingTransforms[j]);
			}
		}
		// While inactive, move it back towards its starting position.
		else if(m_ResetOnInactive)
		{
			MoveBack();
			DoUpdate(FrameTimeManager.FrameTime);
		}
	}
	
	private void FixedUpdate()
	{
		// TranslationSinceFixedUpdate therefore sums the Update translations made since the last
		// physics step.
		TranslationSinceFixedUpdate = Vector3.zero;
	}
	
	// Update the character based on the platform position and states.
	public void UpdateCharacter(MonoBehaviour character)
	{
		// Move the character along if it's stable
		bool stableCharacter = false;
		// Only stable characters are carried, and Rope platforms never carry them this way. The
		// older controller is moved through its transform.
		if(character is RaycastCharacterController)
		{
			RaycastCharacterController raycastCha = (RaycastCharacterController)character;
			stableCharacter = raycastCha.isStable;
			if(!(this is Rope) && stableCharacter)
			{
				UpdateInteractingTransform(character.transform);
			}
		}
		else if(character is NewRaycastCharacterController)
		{
			NewRaycastCharacterController newRaycastCha = (NewRaycastCharacterController)character;
			stableCharacter = newRaycastCha.IsStable;
			if(!(this is Rope) && stableCharacter)
			{
				UpdateInteractingController(newRaycastCha);
			}
		}
	}
	
	/// <summary>
	/// Carries a newer controller by adding the platform's frame translation as velocity rather
	/// than moving its transform. Example: a translation of (0.2, 0) with RealFrameTime 0.02 adds
	/// (10, 0) units per second. A zero frame time skips the velocity part to avoid dividing by
	/// zero.
	/// </summary>
	private void UpdateInteractingController(NewRaycastCharacterController controller)
	{
		if(m_Translation != Vector3.zero)
		{
			if(controller.RealFrameTime != 0f)
			{
				controller.ImpulseAddedVelocity += (Vector2)m_Translation/controller.RealFrameTime;
			}
			// The Vector2 cast drops z, so any depth change is applied directly to the transform
			// instead.
			if(m_Translation.z != 0f)
				controller.CachedTransform.Translate(Vector3.forward*m_Translation.z);
		}
		if(m_AngleChange != 0)
		{
			// Rotates the rider about the platform's pivot on the z axis, so a rider off-centre
			// swings along an arc as well as turning.
			controller.CachedTransform.RotateAround(myTransform.position, Vector3.forward, m_AngleChange);
		}
	}
	private void UpdateInteractingTransform(Transform interactingTransform)
	{
		if(m_Translation != Vector3.zero)
		{
			interactingTransform.position += m_Translation;
		}
		if(m_AngleChange != 0)
		{
			interactingTransform.RotateAround(myTransform.position, Vector3.forward, m_AngleChange);
		}
	}
	
	// Calculate the translation of the platform.
	private void UpdateTransformation()
	{
		// The angle change is the raw difference of eulerAngles.z between frames, and the position
		// change is the raw difference of positions.
		Vector3 currentEulerAngles = myTransform.eulerAngles;
		Vector3 currentPosition = myTransform.position;
		
		m_AngleChange = currentEulerAngles.z - m_PreviousAngle;
		m_Translation = currentPosition - m_PreviousPosition;
		TranslationSinceFixedUpdate += m_Translation;
		
		if(FrameTimeManager.FrameTime != 0)
		{
			// Example: a translation of 0.1 over a FrameTime of 0.02 gives 5 units per second.
			// With zero frame time the previous value is kept.
			ActualVelocity = m_Translation/FrameTimeManager.FrameTime;
		}
		
		
		m_PreviousAngle = currentEulerAngles.z;
		m_PreviousPosition = currentPosition;
	}
	
	// Override DoStart in child classes to allocate extra necessary variables.
	protected virtual void DoStart(){}
		
	// Update the platform's position after velocity.
	protected virtual void Move()
	{
		// Collision checks run first and may zero an axis of velocity before it is applied.
		if(velocity != Vector3.zero)
		{
			GetCollisionSpeed(velocity);
			myTransform.position += velocity*FrameTimeManager.FrameTime;
		}
	}
	
	// Called after platform is inactivated to move it back to starting position.
	protected virtual void MoveBack()
	{
		// Retraces the forward motion by applying velocity in reverse, checking for collisions in
		// the reversed direction.
		if(velocity != Vector3.zero)
		{
			GetCollisionSpeed(-velocity);
			myTransform.position -= velocity*FrameTimeManager.FrameTime;
		}
	}
	
	// Override DoUpdate in Child classes to do necessary simulation.
	protected virtual void DoUpdate(float deltaTime){}
	
	// Updates the platform with a given time. Used to forcefully update the platform.
	public void ForceUpdate(float deltaTime)
	{	
		// Tweens are advanced after the subclass simulation, with the same time step.
		DoUpdate(deltaTime);
		
		if(m_TweenManager != null)
			m_TweenManager.ForceUpdate(deltaTime);
	}
	
	// Called when a character enters trigger.
	public void DoAction(RaycastCollider collider, MonoBehaviour character)
	{
		// Ignores repeated contacts from the same character within one update.
		if(!HasInteractedThisUpdate(character))
		{
			if(character is RaycastCharacterController)
			{
				DoAction(collider, (RaycastCharacterController)character);
			}
			else if(character is NewRaycastCharacterController)
			{
				DoAction(collider, character as NewRaycastCharacterController);
			}
		}
	}
	
	// Override DoAction in child classes to customize platform behavior based on entering characters.
	protected virtual void DoAction(RaycastCollider collider, RaycastCharacterController character)
	{
		AddCharacter(character, true);
	}
	
	// Override DoAction in child classes to customize platform behavior based on entering characters.
	protected virtual void DoAction(RaycastCollider collider, NewRaycastCharacterController character)
	{
		AddCharacter(character, true);
	}
	
	public void DoAction(Transform characterTransform)
	{
	}
	
	// Returns the transform to parent something to.
	public Transform ParentOnStand(MonoBehaviour character)
	{
		// Characters of any other type get no parent transform.
		if(character is  RaycastCharacterController)
		{
			return ParentOnStand(character as RaycastCharacterController);
		}
		else if(character is NewRaycastCharacterController)
		{
			return ParentOnStand(character as NewRaycastCharacterController);
		}
		else
		{
			return null;	
		}
	}
	
	// Returns the transform to parent something to.
	protected virtual Transform ParentOnStand(RaycastCharacterController character)
	{
		if(m_ParentOnStand)
		{
			// Return the transform to parent it to.
			return myTransform;
		}
		return null;
	}
	
	
	protected virtual Transform ParentOnStand(NewRaycastCharacterController character)
	{
		if(m_ParentOnStand)
		{
			return myTransform;
		}
		return null;
	}
	
	// Saves enterings/exitings of rigidbodies interacting with platform
	private void OnCollisionEnter(Collision collisionInfo)
	{
		// Enemy and Player objects are excluded because characters are tracked through DoAction
		// instead.
		if(!collisionInfo.collider.CompareTag("Enemy") && !collisionInfo.collider.CompareTag("Player"))
			AddInteractingTransform(collisionInfo.collider.transform);
	}
	private void AddInteractingTransform(Transform interactingTransform)
	{
		if(!m_InteractingTransforms.Contains(interactingTransform))
		{
			m_InteractingTransforms.Add(interactingTransform);
		}
	}
	
	private void OnCollisionExit(Collision collisionInfo)
	{
		// The collider can be null when the other object was destroyed during contact.
		if(collisionInfo.collider != null && !collisionInfo.collider.CompareTag("Enemy") && !collisionInfo.collider.CompareTag("Player"))
			RemoveInteractingTransform(collisionInfo.collider.transform);
	}
	private void RemoveInteractingTransform(Transform interactingTransform)
	{
		if(m_InteractingTransforms.Contains(interactingTransform))
		{
			m_InteractingTransforms.Remove(interactingTransform);
		}
	}
	
	// Returns the animation state the platform gives a character.
	public virtual CharacterState GetAnimationState(RaycastCharacterController character)
	{
		return CharacterState.IDLE;
	}
	
	/// <summary>
	/// Maximum distance, in world units, at which a platform ahead counts as a collision.
	/// </summary>
	private float collisionEpsilon = 0.1f;	
	
	/// <summary>
	/// raycast the direction moving and change velocity if it hits a platform.
	/// </summary>
	private void GetCollisionSpeed(Vector3 velocityToUse)
	{
		if(velocityToUse != Vector3.zero)
		{
			Vector3 newVelocity = velocityToUse;
			bool isColliding = false;// default
			
			Vector3 rayCastingPoint  = Vector3.zero;
			Ray ray;
			RaycastHit hit;
			
			#region From X side
		   // Example: bounds centre (0,0) and size (4,1) moving +x cast from (2,0), then (2,0.5),
		   // then (2,-0.5).
		   if(velocityToUse.x >0)
			{
				rayCastingPoint = this.collider.bounds.center;
				rayCastingPoint.x += this.collider.bounds.size.x*.5f;
				
				ray = new Ray(rayCastingPoint,newVelocity*FrameTimeManager.FrameTime);
				if(Physics.Raycast(ray, out hit) && m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider) && hit.distance <= collisionEpsilon)
				{
					newVelocity.x =0;
					isColliding = true;					
				}
				// mid 
				else
				{
					rayCastingPoint.y+=this.collider.bounds.size.y*.5f;
					ray = new Ray(rayCastingPoint,newVelocity*FrameTimeManager.FrameTime);
					if(Physics.Raycast(ray,out hit) && m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider) && hit.distance <= collisionEpsilon)
					{
						newVelocity.x = 0;
						isColliding = true;				
					}
					// last one ..
					else
					{
						rayCastingPoint.y-=this.collider.bounds.size.y;
						ray = new Ray(rayCastingPoint,newVelocity*FrameTimeManager.FrameTime);
						if(Physics.Raycast(ray, out hit) && m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider) && hit.distance <= collisionEpsilon)
						{
							newVelocity.x = 0;
							isColliding = true;					
						}
					}
				}
			}
			
			// if we are moving towards -x
			if(velocityToUse.x <0)
			{
				rayCastingPoint = this.collider.bounds.center;
				rayCastingPoint.x -= this.collider.bounds.size.x*.5f;
				
				ray = new Ray(rayCastingPoint,newVelocity*FrameTimeManager.FrameTime);
				if(Physics.Raycast(ray, out hit) && m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider) && hit.distance <= collisionEpsilon)
				{
					newVelocity.x =0;
					isColliding = true;					
				}
				// mid 
				else
				{
					rayCastingPoint.y+=this.collider.bounds.size.y*.5f;
					ray = new Ray(rayCastingPoint,newVelocity*FrameTimeManager.FrameTime);
					if(Physics.Raycast(ray,out hit) && m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider) && hit.distance <= collisionEpsilon)
					{
						newVelocity.x =0;
						isColliding = true;					
					}
					// last one ..
					else
					{
						rayCastingPoint.y-=this.collider.bounds.size.y;
						ray = new Ray(rayCastingPoint,newVelocity*FrameTimeManager.FrameTime);
						if(Physics.Raycast(ray, out hit) && m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider) && hit.distance <= collisionEpsilon)
						{
							newVelocity.x =0;
							isColliding = true;					
						}
					}
				}
			}
			#endregion			
			
			#region From Y side
			if(velocityToUse.y >0)
			{
				rayCastingPoint = this.collider.bounds.center;
				rayCastingPoint.y += this.collider.bounds.size.y*.5f;	
				
				ray = new Ray(rayCastingPoint,newVelocity*FrameTimeManager.FrameTime);
				if(Physics.Raycast(ray, out hit) && m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider) && hit.distance <= collisionEpsilon)
				{
					newVelocity.y =0;
					isColliding = true;		
				}
				// mid 
				else
				{
					rayCastingPoint.x+=this.collider.bounds.size.x*.5f;
					ray = new Ray(rayCastingPoint,newVelocity*FrameTimeManager.FrameTime);
					if(Physics.Raycast(ray,out hit) && m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider) && hit.distance <= collisionEpsilon)
					{
						newVelocity.y = 0;
						isColliding = true;						
					}
					// last one ..
					else
					{
						rayCastingPoint.x-=this.collider.bounds.size.x;
						ray = new Ray(rayCastingPoint,newVelocity*FrameTimeManager.FrameTime);
						if(Physics.Raycast(ray, out hit) && m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider) && hit.distance <= collisionEpsilon)
						{
							newVelocity.y = 0;
							isColliding = true;				
						}
					}
				}
			}
			
			// if we are moving towards -y
			
			if(velocityToUse.y <0)
			{
				rayCastingPoint = this.collider.bounds.center;
				
				rayCastingPoint.y -= this.collider.bounds.size.y*.5f;
				
				ray = new Ray(rayCastingPoint,newVelocity*FrameTimeManager.FrameTime);
				if(Physics.Raycast(ray, out hit) && m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider) && hit.distance <= collisionEpsilon)
				{
					newVelocity.y =0;
					isColliding = true;					
				}
				// mid 
				else
				{
					rayCastingPoint.x+=this.collider.bounds.size.x*.5f;
					ray = new Ray(rayCastingPoint,newVelocity*FrameTimeManager.FrameTime);
					if(Physics.Raycast(ray,out hit) && m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider) && hit.distance <= collisionEpsilon)
					{
						newVelocity.y =0;
						isColliding = true;					
					}
					// last one ..
					else
					{
						rayCastingPoint.x-=this.collider.bounds.size.x;
						ray = new Ray(rayCastingPoint,newVelocity*FrameTimeManager.FrameTime);
						if(Physics.Raycast(ray, out hit) && m_ColliderObjectsManager.GetColliderComponent<Platform>(hit.collider) && hit.distance <= collisionEpsilon)
						{
							newVelocity.y =0;
							isColliding = true;					
						}
					}
				}
			}
			#endregion
			
			// velocity is left untouched unless some ray reported a hit.
			if(isColliding)
			{
				velocity = velocityToUse == velocity ? newVelocity : -newVelocity;
			}
		}
		
	}
	
	// Called when the platform is deactivated
	protected virtual void Deactivate(){}
	
	// Called when the platform is reactivated
	protected virtual void Activate(){}
	
	// Adding characters to interacting list.
	protected void AddCharacter(MonoBehaviour character, bool interactWithPlatform)
	{
		if(!m_CharactersInteracting.Contains(character))
		{
			m_CharactersInteracting.Add(character);
			m_CharacterHasInteractedThisUpdate.Add(true);
			m_CharacterIsUpdatedByPlatform.Add(interactWithPlatform);
			
			if(interactWithPlatform)
			{
				DoAddCharacter(character);
				
				// A count of 1 right after adding means this is the first updated player, so the
				// start delegate fires once per session of contact.
				if(NumberOfUpdatedCharacters() == 1 && m_StartInteractionDelegate != null)
				{
					m_StartInteractionDelegate();
				}
			}
			if(character.CompareTag("Player"))
			{
				m_PlayersInteracting.Add(character);	
			}
		}
		else
		{
			// Already known: refresh its interaction flag and fire the add/remove hooks only when
			// interactWithPlatform changes.
			m_CharacterHasInteractedThisUpdate[m_CharactersInteracting.IndexOf(character)] = true;
			bool wasUpdated = m_CharacterIsUpdatedByPlatform[m_CharactersInteracting.IndexOf(character)];
			m_CharacterIsUpdatedByPlatform[m_CharactersInteracting.IndexOf(character)] = interactWithPlatform;
			if(interactWithPlatform && !wasUpdated)
			{
				DoAddCharacter(character);
				
				if(NumberOfUpdatedCharacters() == 1 && m_StartInteractionDelegate != null)
				{
					m_StartInteractionDelegate();
				}
			}
			else if(!interactWithPlatform && wasUpdated)
			{
				DoRemoveCharacter(character);
				
				if(NumberOfUpdatedCharacters() == 0 && m_EndInteractionDelegate != null)
				{
					m_EndInteractionDelegate();
				}
			}
		}
	}
	
	// Remove character from interacting lists.
	protected void RemoveCharacter(MonoBehaviour character)
	{
		// The count is taken before the lists shrink, so a result of 1 means the character being
		// removed was the last updated player.
		if(m_CharactersInteracting.Contains(character))
		{
			if(m_CharacterIsUpdatedByPlatform[m_CharactersInteracting.IndexOf(character)])
			{
				DoRemoveCharacter(character);
				if(NumberOfUpdatedCharacters() == 1 && m_EndInteractionDelegate != null)
				{
					m_EndInteractionDelegate();
				}
			}
			
			// Both flag lists are trimmed by index while the character is still in
			// m_CharactersInteracting, because IndexOf needs it there. The character itself is
			// removed last.
			m_CharacterHasInteractedThisUpdate.RemoveAt(m_CharactersInteracting.IndexOf(character));
			m_CharacterIsUpdatedByPlatform.RemoveAt(m_CharactersInteracting.IndexOf(character));
			
			m_CharactersInteracting.Remove(character);
			if(character.CompareTag("Player"))
			{
				m_PlayersInteracting.Remove(character);	
			}
		}
	}
	
	/// <summary>
	/// Do any first contact things here
	/// </summary>
	private void DoAddCharacter(MonoBehaviour character)
	{
		if(character is RaycastCharacterController)
		{
			DoAddCharacter((RaycastCharacterController)character);
		}
		else if(character is NewRaycastCharacterController)
		{
			DoAddCharacter(character as NewRaycastCharacterController);
		}
	}
	// Called when a new character is added
	// Virtual functions to do extra things on exit and enter.
	protected virtual void DoAddCharacter(RaycastCharacterController character){}
	protected virtual void DoAddCharacter(NewRaycastCharacterController character){}
	
	// Called when it's about to exit a character 
	// Do any final things here
	private void DoRemoveCharacter(MonoBehaviour character)
	{
		if(character is RaycastCharacterController)
		{
			DoRemoveCharacter((RaycastCharacterController)character);
		}
		else if(character is NewRaycastCharacterController)
		{
			DoRemoveCharacter((NewRaycastCharacterController)character);
		}
	}
	protected virtual void DoRemoveCharacter(RaycastCharacterController character){}
	protected virtual void DoRemoveCharacter(NewRaycastCharacterController character){}
	
	
	// Called for each character n an early stage before the platform updates.
	private void DoEarlyUpdateCharacter(MonoBehaviour character)
	{
		if(character is RaycastCharacterController)
		{
			DoEarlyUpdateCharacter((RaycastCharacterController)character);
		}
		else if(character is NewRaycastCharacterController)
		{
			DoEarlyUpdateCharacter(character as NewRaycastCharacterController);
		}
	}
	// Virtual functions to do extra things on character updating.
	protected virtual void DoEarlyUpdateCharacter(RaycastCharacterController character){}
	protected virtual void DoEarlyUpdateCharacter(NewRaycastCharacterController character){}
	
	// Called for each interacting transform an early stage before the platform updates.
	protected virtual void DoEarlyUpdateTransform(Transform interactingTransform){}
	
	
	// Called for each character late after the platform has updated.
	private void DoLateUpdateCharacter(MonoBehaviour character)
	{
		if(character is RaycastCharacterController)
		{
			DoLateUpdateCharacter((RaycastCharacterController)character);
		}
		else if(character is NewRaycastCharacterController)
		{
			DoLateUpdateCharacter(character as NewRaycastCharacterController);
		}
	}
	// Virtual functions to do extra things on character updating.
	protected virtual void DoLateUpdateCharacter(RaycastCharacterController character){}
	protected virtual void DoLateUpdateCharacter(NewRaycastCharacterController character){}
	
	// Called for each interacting transform late after the platform has updated.
	protected virtual void DoLateUpdateTransform(Transform interactingTransform){}
	
	// Checks if a character has interracted with the platform this update.
	public bool HasInteractedThisUpdate(MonoBehaviour character)
	{
		if(m_CharactersInteracting.Contains(character))
		{
			return m_CharacterHasInteractedThisUpdate[m_CharactersInteracting.IndexOf(character)];
		}
		
		return false;
	}
	
	// Register delegates to run when interaction starts/ends
	public void RegisterStartInteractionDelegate(InteractionDelegate interactionDelegate)
	{
		m_StartInteractionDelegate += interactionDelegate;
	}
	public void RegisterEndInteractionDelegate(InteractionDelegate interactionDelegate)
	{
		m_EndInteractionDelegate += interactionDelegate;
	}
	
	// Counts the number of updated characters in list
	protected int NumberOfUpdatedCharacters()
	{
		int numberOfCharacters = 0;
		for(int i = 0; i < m_CharacterIsUpdatedByPlatform.Count; ++i)
		{
			if(m_CharacterIsUpdatedByPlatform[i] && m_CharactersInteracting[i] != null && m_CharactersInteracting[i].CompareTag("Player"))
			{
				++numberOfCharacters;
			}
		}
		return numberOfCharacters;
	}
}

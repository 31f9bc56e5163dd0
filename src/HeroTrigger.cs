using UnityEngine;

/// <summary>
/// Base of triggers on the "HeroTrigger" layer. The newer controller finds them by casting its
/// own step between frames instead of through physics trigger messages, so a fast hero cannot
/// pass through one unnoticed; each kind of trigger says what entering and leaving do.
/// </summary>
public abstract class HeroTrigger : MonoBehaviour
{
	protected virtual void Start()
	{
		// The controller reaches the trigger from the collider its ray hit, so every collider of
		// this object is registered.
		ColliderObjectsManager colliderObjectsManager = ColliderObjectsManager.Instance;
		foreach(Collider objectCollider in GetComponents<Collider>())
		{
			colliderObjectsManager.RegisterComponent(objectCollider, this);
		}
	}
	
	// The hero crossed into the trigger this frame.
	public abstract void EnterTrigger(NewRaycastCharacterController character);
	
	// The hero crossed out of the trigger this frame.
	public abstract void ExitTrigger(NewRaycastCharacterController character);
}

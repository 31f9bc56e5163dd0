using UnityEngine;

/// <summary>
/// Put on a wall to forbid ledge hanging on it or wall sliding down it. A wall without one allows
/// both.
/// </summary>
public class SlideHangEnabler : MonoBehaviour
{
	public bool ledgeHangEnabled = true;
	public bool wallSlideEnabled = true;
	
	private void Start()
	{
		// Registered against each collider of this object, so the controllers find it from the
		// collider their side rays hit.
		ColliderObjectsManager colliderObjectsManager = ColliderObjectsManager.Instance;
		foreach(Collider objectCollider in GetComponents<Collider>())
		{
			colliderObjectsManager.RegisterComponent(objectCollider, this);
		}
	}
}

using UnityEngine;

public class CameraChangeTrigger : MonoBehaviour 
{
	public CameraFollowProperties m_CameraProperties;
	private ColliderObjectsManager m_ColliderObjectsManager;

	// Use this for initialization
	private void Start () 
	{
		m_ColliderObjectsManager = ColliderObjectsManager.Instance;
	}

    /// <summary>
    /// Register the other collider as a trigger to change camera properties
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter(Collider other) 
	{
		// Only colliders tagged Player are looked up; others are ignored.
		if(other.CompareTag("Player"))
		{
			HitBox hitBox = m_ColliderObjectsManager.GetColliderComponent<HitBox>(other);
			if(hitBox != null)
			{
				//Old Character
				if(hitBox.Hero is RaycastCharacterController)
				{
					((RaycastCharacterController)hitBox.Hero).EnterPotentialCameraTrigger(this);
				}
				//New Character
				else
				{
					// Any hero that is not a RaycastCharacterController is cast to
					// NewRaycastCharacterController, so another hero type would throw here.
					CameraChangeTriggerManager triggerManager = ((NewRaycastCharacterController)hitBox.Hero).ComponentCache.RetrieveComponent<CameraChangeTriggerManager>();
					if(triggerManager != null)
					{
						triggerManager.EnterPotentialCameraTrigger(this);
					}
				}
			}
		}
    }

    /// <summary>
    /// Restore original camera properties from collider
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerExit(Collider other) 
    {
        // Exit mirrors enter so the same trigger manager is told to drop this trigger.
        if (other.CompareTag("Player"))
		{
			HitBox hitBox = m_ColliderObjectsManager.GetColliderComponent<HitBox>(other);
			if(hitBox != null)
			{
				//Old Character
				if(hitBox.Hero is RaycastCharacterController)
				{
                    ((RaycastCharacterController)hitBox.Hero).ExitPotentialCameraTrigger(this);
				}
				//New Character
				else
				{
					CameraChangeTriggerManager triggerManager = ((NewRaycastCharacterController)hitBox.Hero).ComponentCache.RetrieveComponent<CameraChangeTriggerManager>();
					if(triggerManager != null)
					{
						triggerManager.ExitPotentialCameraTrigger(this);
					}
				}
			}
        }
    }
}

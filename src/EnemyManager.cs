/*
 * After each collision update of the character controller, tells the enemies found at the feet,
 * head and sides, in that order, that this character's hit box touched them from above, below or
 * the side.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour 
{
	private CollisionManager m_CollisionManager;
	private NewRaycastCharacterController m_Controller;
    private ControllerStateManager m_StateManager;
    private HitBox m_HitBox;
	
	void Start () 
	{
        m_StateManager = GetComponent<ControllerStateManager>();
        m_CollisionManager = GetComponent<CollisionManager>();
        m_HitBox = GetComponentInChildren<HitBox>();
		m_Controller = GetComponent<NewRaycastCharacterController>();
		// The second argument is passed as false.
		m_Controller.RegisterCollisionListener(new NewRaycastCharacterController.CollisionUpdatedEvent(UpdatedCollisionEvent), false);
    }
	
    void UpdatedCollisionEvent()
	{
		FeetCollisionHandler();
		HeadCollisionHandler();
		SideCollisionHandler();
    }

	void SideCollisionHandler()
	{
        if (m_CollisionManager.LeftEnemy != null)
		{
            m_CollisionManager.LeftEnemy.CollidesWithSides(m_HitBox);
		}
		
        if (m_CollisionManager.RightEnemy != null)
		{
            m_CollisionManager.RightEnemy.CollidesWithSides(m_HitBox);
		}
	}
	
	void HeadCollisionHandler()
	{
        if (m_CollisionManager.HeadEnemy != null)
		{
            m_CollisionManager.HeadEnemy.CollidesFromBelow(m_HitBox);
		}
	}
	
	void FeetCollisionHandler()
	{
        if (m_CollisionManager.FeetEnemy != null)
		{
            m_CollisionManager.FeetEnemy.CollidesFromAbove(m_HitBox);
		}
    }
}

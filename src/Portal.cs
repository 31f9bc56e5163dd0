using UnityEngine;

public class Portal : MapNode
{
	private Portal m_OtherSideOfPortal;

	private bool m_IsOpen = false;

	protected override void StartVirtual ()
	{
		// m_OtherSideOfPortal is private and never assigned here, so this reads a null reference.
		if ( GameData.Instance.IsWorldUnlocked( m_OtherSideOfPortal.m_WorldNumber ) )
		{
			m_IsOpen = true;
		}
	}

	void Update ()
	{
	}

	protected override void OnPlayerInteractedVirtual(MonoBehaviour controller)
	{
		if ( m_IsOpen )
		{
			controller.transform.position = m_OtherSideOfPortal.transform.position;
		}
	}
}

/*
 * Acts as a map node that moves the player to its paired portal on interaction, but only if the
 * pair's world was unlocked at start.
 */
using UnityEngine;

public class Portal : MapNode
{
	public Portal m_OtherSideOfPortal;

	private bool m_IsOpen = false;

	protected override void StartVirtual ()
	{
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

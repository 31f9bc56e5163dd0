/*
 * Places the map hero on the node of the saved current level. Also holds the level and world
 * unlock flags that WorldMapInput checks before it takes any input.
 */
using UnityEngine;

public class WorldMap : MonoBehaviour
{
	private MapNode[] m_MapNodes;

	private RaycastCharacterController m_Controller;

	private bool m_IsUnlockingLevel = false;
	private bool m_IsUnlockingWorld = false;
	
	private void Start()
	{
		m_Controller = GameObject.Find("MapHeroCharacter").GetComponent<RaycastCharacterController>();

		m_MapNodes = FindObjectsOfType<MapNode>();

		int world = 0;
		int level = 0;
		GameData.Instance.GetCurrentLevel(out world, out level);
		
		// Level 0 is saved while the hero walks between nodes, so loading in that state falls back
		// to level 1 of the same world.
		if ( level == 0 )
		{
			level = 1;
		}

		foreach ( MapNode node in m_MapNodes )
		{
			if ( node.m_WorldNumber == world && node.m_LevelNumber == level )
			{
				m_Controller.transform.position = node.transform.position;
			}
		}
	}

	public bool IsUnlocking()
	{
		return m_IsUnlockingLevel || m_IsUnlockingWorld;
	}

	public void SetUnlockingWorld( bool isUnlockingWorld )
	{
		m_IsUnlockingWorld = isUnlockingWorld;
	}

	public void SetUnlockingLevel( bool isUnlockingLevel )
	{
		m_IsUnlockingLevel = isUnlockingLevel;
	}
}

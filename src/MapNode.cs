/*
 * Sets up one map node. At start, a level node that is locked, or was just unlocked, has its
 * parent mesh lowered by m_LockedOffset. A just-unlocked node then eases back up while WorldMap
 * reports a level unlock, which holds map input until the mesh is nearly back. A beaten level
 * lights its first child yellow. Reaching a node reports it to the player's WorldMapInput, and
 * interacting with a level node loads its stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapNode : InteractiveObjectListener
{
	public enum NodeDirection
	{
		e_Up,
		e_Down,
		e_Right,
		e_Left,
		e_None
	}

	/// <summary>
	/// Read together with the two lists below by shared index: entry i gives a reachable node, the
	/// NodeDirection input that selects it, and the first node to walk toward on the way there.
	/// </summary>
	public List<MapNode> m_ConnectingNodes = new List<MapNode>();
	public List<MapNode.NodeDirection> m_ConnectingNodesDirections = new List<MapNode.NodeDirection>();
	public List<MapNode> m_NextMapNodeOnPathToDestinationNode = new List<MapNode>();

	public int m_WorldNumber;
	public int m_LevelNumber;
	
	public GameData.Ability m_RequiredAbility;

	public float m_ClimbDirection = 0.0f;

	public float m_LockedOffset = -1.0f;
	public float m_Speed = 1.0f;
	private float m_InitialY;

	private float m_PositionThresholdForPlayerInput = 0.01f;

	private bool m_IsMoving = false;

	private WorldMap m_WorldMap;

	protected override void StartVirtual()
	{
		m_WorldMap = FindObjectOfType<WorldMap>();
		GetComponentInParent<InteractiveObject>().m_RequiresInputFromPlayer = true;

		// Nodes with a zero world or level number, or without a parent that has a MeshRenderer,
		// skip all of this.
		if ( m_WorldNumber != 0 && m_LevelNumber != 0 && transform.parent != null && transform.parent.GetComponent<MeshRenderer>() != null )
		{
			m_InitialY = transform.parent.position.y;
			
			if ( (GameData.Instance.IsLastLevelUnlocked(m_WorldNumber, m_LevelNumber) ||
			      !GameData.Instance.IsLevelUnlocked(m_WorldNumber, m_LevelNumber)) &&
			     !GameData.Instance.IsCurrentLevel(m_WorldNumber, m_LevelNumber) )
			{
				if ( GameData.Instance.IsLastLevelUnlocked(m_WorldNumber, m_LevelNumber) )
				{
					m_IsMoving = true;
					m_WorldMap.SetUnlockingLevel(true);
				}
				
				Vector3 initialPos = transform.parent.position;
				initialPos.y += m_LockedOffset;
				transform.parent.position = initialPos;
			}

			if ( GameData.Instance.IsLevelBeaten(m_WorldNumber, m_LevelNumber) )
			{
				Light light = transform.GetChild(0).GetComponent<Light>();
				if ( light != null )
				{
					light.enabled = true;
					light.color = Color.yellow;
				}
			}
		}
	}

	void Update()
	{
		if ( m_IsMoving && GameData.Instance.IsLevelUnlocked(m_WorldNumber, m_LevelNumber) )
		{
			Vector3 pos = transform.parent.position;
			// Lerp by m_Speed times frame time closes a fraction of the remaining gap each frame;
			// with speed 1 and 0.02 s frames, a mesh 1 below its rest rises 0.02 on the first
			// frame and less on each frame after.
			pos.y = Mathf.Lerp(pos.y, m_InitialY, m_Speed * RaycastCharacterController.FrameTime);
			transform.parent.position = pos;
			
			if ( pos.y >= m_InitialY - m_PositionThresholdForPlayerInput )
			{
				m_WorldMap.SetUnlockingLevel(false);
			}
		}
	}

	protected override void OnPlayerReachedObjectVirtual(MonoBehaviour controller)
	{
		controller.GetComponent<WorldMapInput>().SetCurrentNode(this);
	}
	
	protected override void OnPlayerInteractedVirtual(MonoBehaviour controller)
	{
		if ( m_WorldNumber != 0 && m_LevelNumber != 0 )
		{
			// For example, world 2, level 3 loads "Stage 2-3".
			LoadingLevelManager.Instance.LoadLevel("Stage " + m_WorldNumber + "-" + m_LevelNumber);
		}
	}
}

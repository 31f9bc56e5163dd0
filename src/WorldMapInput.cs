/*
 * Turns button presses into walks between map nodes. While the hero stands on a node, a direction
 * picks a connected, unlocked node. The hero then walks at x = 0.5, turning toward each path node
 * in turn. MapNode reports each arrival through SetCurrentNode, which either advances along the
 * path, using that stop's ability, or stops. Input is read only in the world map menu and only
 * while WorldMap reports no unlock running.
 */
using UnityEngine;

public class WorldMapInput : SimpleCharacterInput
{
	public float m_RotationSpeed = 5.0f;

	private MapNode m_CurrentNode;

	private MapNode m_DestinationNode;
	private MapNode m_NextPathNode;

	private MapNode.NodeDirection m_Direction = MapNode.NodeDirection.e_None;

	private UIManager m_UIManager;

	private bool m_PreviousBalloon;
	private float m_ClimbDirection;
	
	private bool m_PreviousJumpButtonDown;

	private WorldMap m_WorldMap;

	private void Start()
	{
		m_UIManager = UIManager.Instance;

		m_WorldMap = FindObjectOfType<WorldMap>();
	}

	private void Update()
	{
		if ( m_UIManager.m_CurrentMenu == UIManager.MenuState.e_WorldMap && !m_WorldMap.IsUnlocking() )
		{
			// Balloon and jump, set by DoAbility, last for one frame only: if they were also set
			// last frame, they are cleared.
			if ( m_BalloonHeld && m_PreviousBalloon )
			{
				m_BalloonHeld = false;
			}

			m_PreviousBalloon = m_BalloonHeld;
			
			if ( m_PreviousJumpButtonDown && jumpButtonDown )
			{
				jumpButtonDown = false;
			}
			
			m_PreviousJumpButtonDown = jumpButtonDown;

			y = m_ClimbDirection;
			
			if ( m_CurrentNode != null )
			{
				if ( InputManager.Instance.GetButton("Right" ) )
				{
					m_Direction = MapNode.NodeDirection.e_Right;
				}
				else if ( InputManager.Instance.GetButton( "Left" ) )
				{
					m_Direction = MapNode.NodeDirection.e_Left;
				}
				
				// Up and Down are checked after Right and Left, so a vertical press wins when both
				// are held; the chosen direction stays until StopAtNode.
				if ( InputManager.Instance.GetButton( "Up" ) )
				{
					m_Direction = MapNode.NodeDirection.e_Up;
				}
				else if ( InputManager.Instance.GetButton( "Down" ) )
				{
					m_Direction = MapNode.NodeDirection.e_Down;;
				}

				m_Interact = InputManager.Instance.GetButtonDown( "Confirm" ) || InputManager.Instance.GetButtonDown("Interact") || InputManager.Instance.GetButtonDown( "Jump" );
			}

			Vector3 destinationVector = transform.right;
			if ( m_DestinationNode == null )
			{
				// e_None leaves the target as the current facing, so the hero does not turn.
				switch ( m_Direction )
				{
				case MapNode.NodeDirection.e_Right:
					destinationVector = Vector3.right;
					break;
				case MapNode.NodeDirection.e_Left:
					destinationVector = Vector3.left;
					break;
				
				case MapNode.NodeDirection.e_Up:
					destinationVector = Vector3.forward;
					break;
				case MapNode.NodeDirection.e_Down:
					destinationVector = Vector3.back;
					break;
				}

				GoToDestination();
			}
			else
			{
				Vector3 direction = m_NextPathNode.transform.position - transform.position;
				direction.y = 0.0f;
				destinationVector = Vector3.Normalize( direction );
			}
			
			// Slerp by m_RotationSpeed times frame time turns a share of the remaining angle; a
			// speed of 5 with a 0.02 s frame turns 10% per frame.
			transform.right = Vector3.Slerp(transform.right, destinationVector, m_RotationSpeed * RaycastCharacterController.FrameTime);
		}
	}

	public void SetCurrentNode( MapNode node )
	{
		// El direccionador llega al destino final
		if ( m_DestinationNode == null || node == m_DestinationNode )
		{
			StopAtNode( node );
			GameData.Instance.SetCurrentLevel( node.m_WorldNumber, node.m_LevelNumber );
		}
		// El direccionador llega a una parada en el camino
		else if ( node == m_NextPathNode )
		{
			// The destination must be in this stop's m_ConnectingNodes; its index picks the next
			// hop from the parallel list.
			int nodeIndex = node.m_ConnectingNodes.IndexOf( m_DestinationNode );
			if ( GameData.Instance.IsAbilityUnlocked( node.m_RequiredAbility ) )
			{
				m_NextPathNode = node.m_NextMapNodeOnPathToDestinationNode[ nodeIndex ];
				
				DoAbility( node.m_RequiredAbility );

				m_ClimbDirection = node.m_ClimbDirection;
			}
			else
			{
				// A stop whose ability is still locked ends the walk there, without saving it as
				// the current level.
				StopAtNode(node);
			}
		}
	}

	void StopAtNode( MapNode node )
	{
		x = 0;
		m_CurrentNode = node;
		
		m_Direction = MapNode.NodeDirection.e_None;
		m_DestinationNode = null;
	}

	void GoToDestination()
	{
		// Si existe dicho liquen
		if ( m_CurrentNode != null )
		{
			bool directionExist = m_CurrentNode.m_ConnectingNodesDirections.Contains( m_Direction );
			if ( directionExist )
			{
				// IndexOf returns the first match, so when a direction is repeated the first
				// connection wins.
				int nodeIndex = m_CurrentNode.m_ConnectingNodesDirections.IndexOf( m_Direction );
				MapNode nodeConnected = m_CurrentNode.m_ConnectingNodes[ nodeIndex ];
				
				// Si el liquen esta desbloqueado podemos ir en su direccion
				bool hasBeenUnlocked = GameData.Instance.IsLevelUnlocked( nodeConnected.m_WorldNumber, nodeConnected.m_LevelNumber );
				if ( hasBeenUnlocked )
				{
					m_DestinationNode = nodeConnected;
					m_NextPathNode = m_CurrentNode.m_NextMapNodeOnPathToDestinationNode[ nodeIndex ];

					x = 0.5f;
					// Clearing the current node stops Update from reading direction buttons until
					// the walk ends.
					m_CurrentNode = null;

					// Level 0 marks the hero as between nodes; WorldMap.Start then places the hero
					// at level 1 of that world.
					GameData.Instance.SetCurrentLevel( nodeConnected.m_WorldNumber, 0 );
				}
			}
		}
	}

	void DoAbility( GameData.Ability ability )
	{
		switch ( ability )
		{
		case GameData.Ability.e_Balloon:		// Balloon:
			m_BalloonHeld = true;
			break;
		case GameData.Ability.e_BiggerBalloon:	// Bigger Balloon:
			m_BalloonHeld = true;
			break;
		case GameData.Ability.e_Climb:			// Climb:
			break;
		case GameData.Ability.e_Crouch:			// Crouch:
			break;
		case GameData.Ability.e_DoubleJump:		// Double Jump:
			break;
		case GameData.Ability.e_Jump:			// Jumping:
			jumpButtonDown = true;
			break;
		case GameData.Ability.e_JumpOffEnemy:	// Jump Off Enemy:
			break;
		case GameData.Ability.e_LedgeHang:		// Ledge Hang:
			break;
		case GameData.Ability.e_None:			// None:
			break;
		case GameData.Ability.e_PushPull:		// Push/Pull:
			break;
		case GameData.Ability.e_Run:			// Running:
			break;
		case GameData.Ability.e_Slide:			// Slide:
			break;
		case GameData.Ability.e_SlopeSlide:		// Slope Slide:
			break;
		case GameData.Ability.e_WallJump:		// Wall Jump:
			break;
		}
	}
}

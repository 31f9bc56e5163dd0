using UnityEngine;

/// <summary>
/// This is the base for all player events. m_Player is typed as MonoBehaviour, not as a specific
/// controller.
/// </summary>
public class PlayerEventData : GameEventData
{
    /// <summary>
    /// Player associated with the event
    /// </summary>
    public MonoBehaviour m_Player;
}

public class PlayerSkillEventData : PlayerEventData
{
    public bool m_IsSkillActivated;
}

/// <summary>
/// Both states are carried so that listeners can tell which transition happened, not just the end
/// state.
/// </summary>
public class PlayerStateEventData : PlayerEventData
{
    public CharacterState m_PreviousState;
    public CharacterState m_CurrentState;
}

public class PlayerPlatformingEventData : PlayerEventData
{
    /// <summary>
    /// Platforming object associated with event
    /// </summary>
    public GameObject m_Object;
}

/// <summary>
/// Character enums for axes, fall-damage and zero-health responses, ladder-top and ledge-hanging
/// phases, directions and stun types, numbered from zero in order.
/// </summary>
public enum Axis
{
    UP,
    DOWN,
    LEFT,
    RIGHT,
    BACK,
    FORWARD
}

public enum FallDamageAction
{
    STUN,
    SEND_MESSAGE_DIE,
    SEND_MESSAGE_HIT,
    SIMPLE_HEALTH_DAMAGE
}

public enum LadderTopState
{
    CLIMBING_UP,
    FINISHED_UP,
    CLIMBING_DOWN,
    CLIMBING_DOWN_ACTION,
    CLIMBING_DOWN_PAUSE,
    FINISHED_DOWN
}

public enum LedgeHangingState
{
    TRANSITION,
    HANG,
    CLIMBING,
    FINISHED
}

/// <summary>
/// NONE is 4 and BALLOON is 5, after the four directions, so a zeroed value means UP, not NONE.
/// </summary>
public enum RC_Direction
{
    UP,
    DOWN,
    LEFT,
    RIGHT,
    NONE,
    BALLOON
}

/// <summary>
/// NONE shares value 0 with STOP_INPUT_ONLY, so the two compare equal and ToString may print either
/// name.
/// </summary>
public enum StunType
{
    STOP_INPUT_ONLY,
    STOP_INPUT_AND_X_MOVEMENT,
    STOP_INPUT_AND_Y_MOVEMENT,
    STOP_INPUT_AND_ALL_MOVEMENT,
    /// <summary>
    /// No movement stopped beyond the input: the same value as STOP_INPUT_ONLY, the default.
    /// </summary>
    NONE = STOP_INPUT_ONLY
}

public enum ZeroHealthAction
{
    RELOAD_SCENE,
    SEND_MESSAGE_DIED,
    RESPAWN
}

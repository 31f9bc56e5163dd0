/// <summary>
/// Character states with explicit values in numeric bands: ground and air below 200, holding and
/// climbing 210–290, jumps 410–430, push/pull 500–521, and special states from 1000.
/// </summary>
public enum CharacterState
{
    /// <summary>
    /// NONE is -1, so a zeroed default holds IDLE, not NONE.
    /// </summary>
    NONE = -1,
    IDLE = 0,
    WALKING = 10,
    WALKING_INVINCIBLE = 11,
    RUNNING = 20,
    SLIDING = 30,
    IDLE_EDGE = 40,
    START = 50,
    AIRBORNE = 110,
    FALLING = 120,
    AIRBORNE_CROUCH = 130,
    SLOPE_SLIDING = 140,
    WALL_SLIDING = 160,
    /// <summary>
    /// DEATH is declared among the ground states, but its value 530 sits past the push/pull band,
    /// so declaration order does not follow value order.
    /// </summary>
    DEATH = 530,
    CROUCHING = 180,
    CROUCH_SLIDING = 190,

    HOLDING = 210,
    CLIMBING = 220,
    CLIMB_TOP_OF_LADDER_UP = 231,
    CLIMB_TOP_OF_LADDER_DOWN = 232,
    LEDGE_HANGING = 240,
    LEDGE_CLIMBING = 250,
    LEDGE_CLIMBING_REVERSE = 255,
    LEDGE_CLIMB_FINISHED = 260,
    ROPE_CLIMBING = 270,
    ROPE_HANGING = 280,
    ROPE_SWING = 290,

    JUMPING = 410,
    DOUBLE_JUMPING = 420,
    WALL_JUMPING = 430,

    PUSHING_IDLE = 500,
    PUSHING = 510,
    PULLING = 520,
    PUSHED_AWAY = 521,

    STUNNED = 1000,
    WON = 1010,
    FLYING_BALLOON = 1020,
    DANCING = 1030,

    IN_VEHICLE = 1040,
    BURNING = 1050
}

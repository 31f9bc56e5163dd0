/// <summary>
/// Holds string constants naming animation states and clips for the hero, and for bridges, treasure
/// chests and several enemy types. Because these are const fields, their values are copied into
/// each caller when it is compiled, so a changed value only takes effect in code built against it.
/// </summary>
public class AnimationConstants
{
    /// <summary>
    /// IDLE, IDLE1 and IDLE2 are separate keys, and each must be used exactly as written, including
    /// case.
    /// </summary>
    public const string IDLE = "idle";
    public const string IDLE1 = "idle1";
    public const string IDLE2 = "idle2";
    public const string IDLE_EDGE = "idle_edge";
    public const string START_ANIMATION = "start_animation";
    public const string WALK = "walk";
    public const string JUMP = "jump";
    /// <summary>
    /// BOUNCE_OFF_ENEMY holds the same string as LANDING below, so either name asks for the same
    /// animation, and changing one value splits them apart.
    /// </summary>
    public const string BOUNCE_OFF_ENEMY = "landing";
    public const string WALL_COLLISION = "wallBump";
    public const string AIRBORNE = "airborne";
    public const string AIRBORNE_CROUCH = "airborne_crouch";
    public const string FALL = "fall";
    public const string LEDGE_CLIMB = "ledge_climb";
    public const string LEDGE_HANG = "ledge_hang";
    public const string LEDGE_REACH = "ledge_reach";
    public const string ROPE_HANG = "rope_hang";
    public const string ROPE_CLIMB = "rope_climb";
    public const string ROPE_SWING = "rope_swing";
    public const string SLIDE3 = "slide3";
    public const string WALL_SLIDE = "wallslide";
    public const string GROUND_SLIDE = "groundslide";
    public const string CROUCH = "crouch";
    public const string CROUCH2 = "crouch2";
    public const string CROUCH3 = "crouch3";
    public const string STUN = "stun";
    public const string STUN2 = "stun2";
    public const string DEATH = "death";
    public const string RUN = "run";
    public const string DOUBLE_AIRBORNE = "double_airborne";
    public const string CLIMB = "climb";
    public const string CLIMB_HOLD = "climb_hold";
    /// <summary>
    /// Values here mix lowercase-with-underscore forms with mixed-case ones such as WinAnim, so
    /// copy each exactly rather than assuming one pattern.
    /// </summary>
    public const string WIN = "WinAnim";
    public const string DANCE = "dance";
    public const string VINE_CLIMB = "vine_climb";
    public const string LANDING = "landing";
    public const string BALLOON_IDLE = "balloon_idle";
    public const string BALLOON_FORWARD = "balloon_forward";
    public const string BALLOON_UP = "balloon_up";
    public const string BALLOON_DOWN = "balloon_down";
    public const string BALLOON_PUSHED_BACK = "balloon_pushedBack";
    public const string PULL = "pull";
    public const string PUSH = "push";
    public const string PUSH_IDLE = "push_idle";
    public const string JUMP_OFF_ENEMY = "jump_off_enemy";
    public const string SLOPE_SLIDE = "slope_slide";
    public const string HEAD_BUTT_BEGINNING = "headButt";
    public const string HEAD_BUTT_ENDING = "headButtReverse";
    public const string PUSHED_AWAY = "PushedAway";
    public const string FALL_FROM_PUSHED_AWAY = "PushedFall";
    public const string BURNING = "Butt_On_Fire";

    // Bridge
    public const string OPEN_BRIDGE = "OpenBridge";

    // Treasure
    public const string TREASURE_OPEN = "Open";

    // Tank Enemy
    public const string TANK_IDLE = "Tank_Idle";
    /// <summary>
    /// The tank values share a Tank_ prefix, which keeps them distinct from the generic names used
    /// for the turret and the mini boss.
    /// </summary>
    public const string TANK_MOVE = "Tank_Walk";
    public const string TANK_SLEEP_BEGIN = "Tank_SleepBegin";
    public const string TANK_SLEEP = "Tank_Sleep";
    public const string TANK_AWAKE = "Tank_SleepEnd";
    public const string TANK_STUNNED = "Tank_Hurt";
    public const string TANK_SHOOT = "Tank_Fire";
    
    // HelicopterEnemy
    public const string HELICOPTER_IDLE = "HelicopterIdle";
    public const string HELICOPTER_HURT = "HelicopterHurt";
    
    // CannonEnemy
    public const string TURRET_IDLE = "Idle";
    /// <summary>
    /// TURRET_IDLE and TANK_MINI_BOSS_IDLE below are both Idle, so either constant works for both
    /// enemy types, and editing one does not change the other.
    /// </summary>
    public const string TURRET_SHOOT = "Shooting";
    
    // TankBoss
    public const string TANK_MINI_BOSS_IDLE = "Idle";
    /// <summary>
    /// The three mini boss shoot values differ only in their Bottom, Middle and Top suffix.
    /// </summary>
    public const string TANK_MINI_BOSS_SHOOT_BOTTOM = "ShootBottom";
    public const string TANK_MINI_BOSS_SHOOT_MIDDLE = "ShootMiddle";
    public const string TANK_MINI_BOSS_SHOOT_TOP = "ShootTop";
    public const string TANK_MINI_BOSS_HURT = "Hurt";
}

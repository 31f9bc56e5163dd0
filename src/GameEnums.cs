/// <summary>
/// Enums for fade direction, game event kinds, touch button types and vehicle states.
/// </summary>
public enum FadingDirection
{
    e_FadingIn,
    e_FadingOut
}

public enum GameEventType
{
    e_PlayerDied,
    e_PlayerRespawn,
    e_PlayerKilledEnemy,
    e_PlayerJumped,
    e_PlayerDoubleJumped,
    e_PlayerHit,
    e_PlayerLanded,
    e_PlayerHeadButt,
    e_PlayerOpenedBalloon,
    e_CheckpointReached,
    e_FinishLineReached,
    e_ItemCollected,
    e_PlayerTurnedInvincible,
    e_PlayerSlopeSlide,
    e_PlayerSlide,
    e_PlayerWallSlide,
    e_PlayerLedgeHang,
    e_PlayerMountedRope,
    e_PlayerMountedLadder,
    e_PlayerInteracted,
    e_PlayerEnteredState,
    e_PlayerSquashedDeath,
    e_ItemCollectionComplete,
    e_SwitchInteraction,
    e_DeathScreenBlack,
    e_PlayerCrouch,
    e_PlayerDragObject,
    /// <summary>
    /// e_Count is not an event: its value, 27, equals the number of events above it, so keep new
    /// events above this line.
    /// </summary>
    e_Count
}

public enum TouchControllerButtonType
{
    LEFT,
    RIGHT,
    UP,
    DOWN,
    RUN,
    JUMP
}

public enum VehicleState
{
    e_None,
    e_Idle,
    e_Moving,
    e_Jumping,
    e_Shooting,
    e_Stunned,
    e_Sleeping
}

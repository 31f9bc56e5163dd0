/// <summary>
/// Balloon flight phases: activating, idle, moving in three directions, and pushed back.
/// </summary>
public enum FlyingBalloonState
{
    e_Activating,
    e_Idle,
    e_Forward,
    e_Up,
    e_Down,
    e_PushedBack
}

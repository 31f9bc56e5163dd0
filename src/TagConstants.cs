/// <summary>
/// Holds tag names as string constants, split into a group the comments call defined and a group
/// they call reserved.
/// </summary>
public class TagConstants 
{
    // Defined Tags
    public const string PLAYER = "Player";
    public const string VEHICLE = "Vehicle";
    public const string SPIKES = "Spikes";
    public const string ENEMY = "Enemy";
    public const string SQUASHING = "Squashing";
    public const string SQUASHING_IMMEDIATE = "SquashingImmediate";
    public const string GAME_UI = "GameUI";
    public const string WORLD_MAP_UI = "WorldMapUI";
    public const string PLATFORM = "Platform";
    public const string PLATFORM_COLLIDER = "PlatformCollider";

    // Reserved tags
    public const string UNTAGGED = "Untagged";
    /// <summary>
    /// Unity gives an object the tag Untagged when it has none; DRAGGABLE and the others below
    /// belong to the same reserved group.
    /// </summary>
    public const string DRAGGABLE = "Draggable";
    public const string SPAWN_POINT = "SpawnPoint";
    public const string NO_WALL_COLLISION = "NoWallCollision";
    public const string NO_DAMAGE = "NoDamage";
    public const string NOT_GROUND = "NotGround";
}

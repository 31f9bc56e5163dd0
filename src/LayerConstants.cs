/// <summary>
/// Holds layer names as string constants; CLIMBABLE is the only value in lowercase, so it must be
/// used unchanged.
/// </summary>
public class LayerConstants
{
    public const string COLLECTIBLES = "Collectibles";
	public const string CLIMBABLE = "climbable";
	public const string HIT_BOX = "HitBox";
    public const string DEFAULT = "Default";
    public const string ENEMY = "Enemy";
    public const string GRAVITY_FIELD = "GravityField";

    public const string PREFAB_INSTANTIATOR = "PrefabInstantiator";
    public const string HERO_TRIGGER = "HeroTrigger";
    public const string EXPLOSION = "Explosion";
}

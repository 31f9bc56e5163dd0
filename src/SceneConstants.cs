/// <summary>
/// Holds four scene names as string constants.
/// </summary>
public class SceneConstants
{
    public const string SPLASH = "Splash";
    public const string WORLD_MAP = "WorldMap";
    public const string INTRO = "Intro";

    public const string PROFILE_SELECTION = "ProfileSelection";
}

/// <summary>
/// Holds object, menu, button, map, enemy and scheme names as string constants.
/// </summary>
public class NameConstants
{
    public const string NONE = "";
    public const string HUD = "HUD";
    /// <summary>
    /// HERO_CHARACTER's value differs from the constant's name, so search by the value when tracing
    /// where the object is used.
    /// </summary>
    public const string HERO_CHARACTER = "NewHeroCharacter";
    public const string BACKGROUND = "Background";
    public const string NAME = "Name";
    public const string CAMERA = "Camera";
	public const string COMIC_BOOK_CAMERA = "ComicBookCamera";
	
	/// <summary>
	/// The balloon and treasure values include slash and colon characters as part of the text, so
	/// any edit must keep them exactly.
	/// </summary>
	public const string NORMAL_BALLOON = "Clown/Clown1:Balloon";
    public const string NORMAL_BIG_BALLOON = "Clown/Clown1:BigBalloon";
    public const string INVINCIBLE_BALLOON = "Invincible/RobotClown:Balloon";
	public const string INVINCIBLE_BIG_BALLOON = "Invincible/RobotClown:BigBalloon";
    public const string TREASURE_BODY = "Treasure_Chest_Small:TreasureBody";

    public const string DELETE_BUTTON = "DeleteButton";
    public const string UI_MANAGER = "UIManager";
    public const string LEVEL_SUMMARY = "LevelSummary";
    /// <summary>
    /// Some menu names contain spaces and others do not, so each must be copied exactly as written.
    /// </summary>
    public const string PAUSE_MENU = "Pause Menu";
    public const string SETTINGS_MENU = "Settings Menu";
    public const string COMIC_BOOK_MENU = "Comic Book Menu";
    public const string DRESSING_ROOM_MENU = "Dressing Room Menu";
    public const string CONTROLS_MENU = "ControlsMenu";
	public const string GAMEPAD_CONTROLS_MENU = "GamepadControlsMenu";
	public const string ADVANCED_VIDEO = "AdvancedVideo";
    public const string DRESSING_ROOM_OK = "DresingRoomOK";
    public const string COMIC_BACK ="ComicBack";
	public const string CONTROLS_BACK = "ControlsBack";
	public const string GAMEPAD_CONTROLS_BACK = "GamepadControlsBack";
    public const string PAUSE_BACK = "PauseBack";
    public const string SETTINGS_BACK = "SettingsBack";
	public const string ADVANCED_VIDEO_BACK = "AdvancedVideoBack";

    public const string PRESS_START = "PressStartButton";
	
	/// <summary>
	/// WORLD_MAP holds the same text as SceneConstants.WORLD_MAP, but the two are separate
	/// constants, so changing one leaves the other as it was.
	/// </summary>
	public const string WORLD_MAP = "WorldMap";
	public const string MAP_HERO_CHARACTER = "MapHeroCharacter";

    public const string ENEMY_CLOWN_RAT = "EnemyClownRat";

    public const string ORIGINAL_SCHEME = "Original";

	public const string SPAWN_POSITION = "SpawnPosition";
}

/// <summary>
/// Holds input action names as string constants, one per control, covering directions, jump, run,
/// menu navigation, weapons and the vehicle booster; every value is written capital-first and must
/// be used as written.
/// </summary>
public class InputConstants
{
	public const string LEFT = "Left";
	public const string RIGHT = "Right";
	public const string UP = "Up";
	public const string DOWN = "Down";
	public const string BALLOON = "Balloon";
	public const string JUMP = "Jump";
	public const string RUN = "Run";
    public const string CONFIRM = "Confirm";
    public const string BACK = "Back";
	public const string PAUSE = "Pause";
	public const string COMIC = "Comic";
    public const string DRESSING = "Dressing";
    public const string INTERACT = "Interact";
	public const string WEAPON_UP = "WeaponUp";
	public const string WEAPON_DOWN = "WeaponDown";
	public const string VEHICLE_BOOSTER = "VehicleBooster";
}

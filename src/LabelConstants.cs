/// <summary>
/// Holds the display text for on and off, and the separator placed between the two resolution
/// sizes.
/// </summary>
public class LabelConstants
{
    public const string RESOLUTION_CROSS = " x ";
	public const string ON = "ON";
	public const string OFF = "OFF";
}

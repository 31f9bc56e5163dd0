/// <summary>
/// Holds a name prefix and a textures folder path as string constants.
/// </summary>
public class FileConstants
{
	public const string CLOWN = "Clown ";
	public const string TEXTURES_FOLDER = "Textures/";
}

/// <summary>
/// Facing values of a controller's CurrentDirection.
/// </summary>
public class LookDirection
{
	public const int Right = 1;
	public const int Left = -1;
}

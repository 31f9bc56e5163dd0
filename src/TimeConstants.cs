/// <summary>
/// Holds a zero digit and a colon separator as string constants.
/// </summary>
public class TimeConstants
{
    /// Digits
    public const string ZERO = "0";

    /// Separators
    public const string SEPARATOR = ":";

}

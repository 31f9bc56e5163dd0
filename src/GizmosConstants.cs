/// <summary>
/// Holds one string constant naming an icon for generator gizmos.
/// </summary>
public class GizmosConstants
{
    public const string GENERATOR_ICON = "GeneratorIcon";
}

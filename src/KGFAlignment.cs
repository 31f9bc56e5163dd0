/// <summary>
/// Vertical and horizontal alignment enums; both name their second member Middle.
/// </summary>
public enum KGFAlignmentVertical
{
	Top, 
	Middle,
	Bottom,
}

public enum KGFAlignmentHorizontal
{
	Left,
	Middle,
	Right,
}

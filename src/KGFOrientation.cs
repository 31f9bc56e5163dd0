/// <summary>
/// Horizontal or vertical orientation; the zero default is Horizontal.
/// </summary>
public enum KGFOrientation {
	Horizontal,
	Vertical,
};

/// <summary>
/// Holds one render queue number for transparent cut-out drawing.
/// </summary>
public class RenderQueueConstants
{
	public const int TRANSPARENT_CUT_OUT_RENDER_QUEUE = 3002;
}

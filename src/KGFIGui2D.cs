/// <summary>
/// Interface for 2D GUI rendering that carries an integer layer.
/// </summary>
public interface KGFIGui2D
{
	void RenderGUI();
	int GetLayer();
}

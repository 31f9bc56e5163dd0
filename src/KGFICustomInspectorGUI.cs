/// <summary>
/// theObject is untyped, so implementers must cast it themselves.
/// </summary>
public interface KGFICustomInspectorGUI {

	/// <summary>
	/// Draws a custom inspector.
	/// </summary>
	/// <param name="theObject">The object.</param>
	/// <param name="theIsPrefab">if set to <c>true</c> the object is a prefab.</param>
	void DrawInspectorGUI(object theObject, bool theIsPrefab);
}

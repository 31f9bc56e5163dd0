using UnityEngine;

/// <summary>
/// A GUI extension with a display name, a header name and an icon, plus its own Render.
/// </summary>
public interface KGFICustomGUI {

	/// <summary>
	/// Gets the name of this GUI Component.
	/// </summary>
	/// <returns>Name of this GUI Component.</returns>
	string GetName();

	/// <summary>
	/// Gets the name of the header.
	/// </summary>
	/// <returns>The name of the header.</returns>
	string GetHeaderName();

	/// <summary>
	/// Gets the icon.
	/// </summary>
	/// <returns>The icon.</returns>
	Texture2D GetIcon();

	/// <summary>
	/// Renders this extension.
	/// </summary>
	void Render();
}

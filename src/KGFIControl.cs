using UnityEngine;

/// <summary>
/// A control that renders itself and reports a name and whether it is visible.
/// </summary>
public interface KGFIControl {

	/// <summary>
	/// Renders this control.
	/// </summary>
	void Render();

	/// <summary>
	/// Gets the name of this control.
	/// </summary>
	/// <returns>Name of this control.</returns>
	string GetName();

	/// <summary>
	/// Determines whether this control is visible.
	/// </summary>
	/// <returns><c>true</c> if this control is visible; otherwise, <c>false</c>.</returns>
	bool IsVisible();
}

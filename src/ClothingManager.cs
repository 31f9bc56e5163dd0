using UnityEngine;

/// <summary>
/// Determines the default clothing setup.
/// </summary>
public class ClothingManager : MonoBehaviour 
{
	void Start()
	{
		// The manager passes itself so that GameData can apply the default clothing to it on
		// start.
		GameData.Instance.ResetClothing(this);
	}
}

using UnityEngine;

/// <summary>
/// The rollers of one conveyor belt, as set in ConveyorBeltSwitch's inspector. Each roller carries
/// a Rotation; the first one decides which arrow is lit at the start.
/// </summary>
[System.Serializable]
public class ConveyorBeltControlsSetUp
{
	public Transform[] m_RollerControls;
}

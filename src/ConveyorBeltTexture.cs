using UnityEngine;

/// <summary>
/// Scrolls the belt texture at the surface speed of the roller that drives it, and gives that
/// speed to the SlidingPlatform2 on the same object. Since the speed is read from the roller each
/// time, reversing the rollers with a ConveyorBeltSwitch reverses the belt and what it carries.
/// </summary>
public class ConveyorBeltTexture : MonoBehaviour
{
	public Rotation m_Roller;
	public float m_RollerRadius = 0.5f;
	
	// World length covered by one repeat of the texture along its u axis.
	public float m_TextureLength = 1.0f;
	
	private Material m_Material;
	
	/// <summary>
	/// Units per second of the roller's rim: degrees per second in radians times the radius. For
	/// example 180 degrees per second on a radius of 0.5 gives about 1.57. It has the sign of the
	/// roller's speed, so positive means the top of the belt moves left.
	/// </summary>
	public float BeltSpeed
	{
		get { return m_Roller.m_RotationSpeed * Mathf.Deg2Rad * m_RollerRadius; }
	}
	
	void Start()
	{
		// Renderer.material gives this renderer its own copy, so other belts keep their offset.
		m_Material = renderer.material;
	}
	
	void Update()
	{
		// A growing u offset slides the texture towards -u, the way a positive speed moves the belt.
		Vector2 offset = m_Material.mainTextureOffset;
		offset.x += BeltSpeed * FrameTimeManager.FrameTime / m_TextureLength;
		m_Material.mainTextureOffset = offset;
	}
}

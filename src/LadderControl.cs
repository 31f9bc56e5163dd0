using UnityEngine;

/// <summary>
/// The root of a ladder; its sections (Ladder, LadderCollider, TopStepPlatform) are its children.
/// It knows where the ladder ends, so the controllers can play the climb over its top.
/// </summary>
public class LadderControl : MonoBehaviour
{
	// How far below the top of the ladder the character's position is when it starts climbing
	// over the top, and from where it may climb down from the top.
	public float ledgeClimbOffset = 1.0f;
	
	private Ladder[] m_Sections;
	
	private void Awake()
	{
		m_Sections = GetComponentsInChildren<Ladder>();
	}
	
	// World height of the character's position at the start of the climb over the top.
	public float LedgeClimbHeight
	{
		get { return GetTopHeight() - ledgeClimbOffset; }
	}
	
	/// <summary>
	/// Whether the character is high enough on the ladder to climb over its top, or stands on its
	/// top and may climb down over it.
	/// </summary>
	public bool ShouldPlayLedgeClimb(MonoBehaviour character)
	{
		return character.transform.position.y >= LedgeClimbHeight;
	}
	
	// Highest point of the sections' colliders, read each time since the ladder may move.
	private float GetTopHeight()
	{
		bool found = false;
		float top = 0;
		foreach(Ladder section in m_Sections)
		{
			float sectionTop = section.collider.bounds.max.y;
			if(!found || sectionTop > top)
			{
				top = sectionTop;
				found = true;
			}
		}
		// A ladder without sections ends at its own position.
		return found ? top : transform.position.y;
	}
}

/*
 * Tracks which gravity field governs the character and derives gravity strength and direction from
 * it. It keeps one active field and one pending potential field. A newly entered field takes over
 * at once when none is active or the active one allows dismount; otherwise it waits as potential
 * and is promoted when the character leaves the active one. Update flips input inversion based on
 * the field and the character's orientation.
 */
using UnityEngine;

public class GravityFieldManager : MonoBehaviour
{
	private bool m_AlteredGravity = false;
	private float m_SpecialGravityModifier = 1f;
	
	private GravityField m_PotentialGravityField = null;
	private GravityField m_GravityField = null;
	
	private Transform m_Transform;
	
	private RaycastCharacterInput m_Input;

	public float SpecialGravityModifier
	{
		get { return m_SpecialGravityModifier; }
		set { m_SpecialGravityModifier = value; }
	}
	
	public bool AlteredGravity { get { return m_AlteredGravity; } }
	
	public GravityField GravityField { get { return m_GravityField; } }
	
	public float GravityStrength
	{
		get
		{
			// Example: gravity -9.81, field modifier 0.5, special modifier 1 gives 4.905. A
			// special modifier of 0 gives 0 whatever the field.
			float l_Return = Mathf.Abs(Physics.gravity.y);
			
			if(m_AlteredGravity)
				l_Return *= m_GravityField.m_GravityModifier;
			
			l_Return *= m_SpecialGravityModifier;
			
			return l_Return;
		}
	}
	
	public Vector3 GravityDirection
	{
		get
		{
			if(m_AlteredGravity)
			{
				// The direction depends on position, so it is recomputed on every read.
				return m_GravityField.GetGravityFieldDirection(m_Transform.position);
			}
			else
			{
				return Vector3.down;
			}
		}
	}
	
	private void Start()
	{
		m_Transform = transform;
		m_Input = GetComponent<RaycastCharacterInput>();
	}
	
	/// <summary>
	/// As in the older controller: the controls invert once the character's up points mostly
	/// downwards inside a field that inverts them, and revert once it points back up. The 0.1 dead
	/// zone avoids flicker near horizontal. A character without input has nothing to invert.
	/// </summary>
	private void Update()
	{
		if(m_Input == null)
		{
			return;
		}
		
		bool fieldInvertsControls = m_AlteredGravity && m_GravityField.m_InvertsControls;
		if(fieldInvertsControls && !m_Input.m_IsInverted && Vector3.Dot(m_Transform.up, Vector3.down) > 0.1f)
		{
			m_Input.m_IsInverted = true;
		}
		else if(m_Input.m_IsInverted && Vector3.Dot(m_Transform.up, Vector3.up) > 0.1f)
		{
			m_Input.m_IsInverted = false;
		}
	}
	
	private void OnDisable()
	{
		// Clears the active field only if it allows dismount. Otherwise only the potential field
		// is dropped.
		EnterPotentialGravityField(null);
	}
	
	public void EnterPotentialGravityField(GravityField gravityField)
	{
		// A non-dismountable active field is kept. The new field waits as potential, unless it is
		// already the active one.
		if(m_GravityField == null || m_GravityField.m_PlayerDismount)
		{
			EnterGravityField(gravityField);
		}
		else if(m_GravityField != gravityField)
		{
			m_PotentialGravityField = gravityField;
		}
	}
	
	public void ExitPotentialGravityField(GravityField gravityField)
	{
		// Leaving the non-dismountable active field promotes the potential field, or normal
		// gravity if there is none. A dismountable active field is not cleared here.
		if(m_GravityField == gravityField && !gravityField.m_PlayerDismount)
		{
			EnterGravityField(m_PotentialGravityField);
			
			m_PotentialGravityField = null;
		}
		else if(m_PotentialGravityField == gravityField)
		{
			m_PotentialGravityField = null;
		}
	}
	
	private void EnterGravityField(GravityField gravityField)
	{
		if(gravityField != null)
		{
			m_AlteredGravity = true;
			
			m_GravityField = gravityField;
		}
		else
		{
			m_GravityField = null;
			
			m_AlteredGravity = false;
		}
	}
	
	public void ExitGravityField()
	{
		EnterGravityField(null);
	}
	
	public void ForceExitGravityFields(NewRaycastCharacterController controller)
	{
		// Both fields are told to drop the controller before local state is cleared.
		if(m_GravityField != null)
			m_GravityField.ForceRemoveCharacter(controller);
		if(m_PotentialGravityField != null)
			m_PotentialGravityField.ForceRemoveCharacter(controller);
		
		m_PotentialGravityField = null;
		ExitGravityField();
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger volume with its own gravity. Characters are told when they enter and leave it; the
/// controller (or its GravityFieldManager) decides which field is active.
/// </summary>
public class GravityField : MonoBehaviour
{
	// Strength of the field's gravity, as a multiple of Physics.gravity.
	public float m_GravityModifier = 1.0f;
	
	// The character keeps this field after leaving the volume, until it jumps off (dismounts);
	// another field entered meanwhile takes over at once.
	public bool m_PlayerDismount;
	
	// Lets the character ledge hang while held by a dismount field.
	public bool m_AllowLedgeHanging;
	
	// The controls are inverted while the character stands upside down in the field.
	public bool m_InvertsControls;
	
	private ColliderObjectsManager m_ColliderObjectsManager;
	
	// Number of each character's colliders inside the volume. A character made of several
	// colliders enters with its first and leaves with its last.
	private Dictionary<MonoBehaviour, int> m_CharacterColliders = new Dictionary<MonoBehaviour, int>();
	
	private void Start()
	{
		m_ColliderObjectsManager = ColliderObjectsManager.Instance;
	}
	
	/// <summary>
	/// The unit "down" of the field at a world position: the field's own down.
	/// </summary>
	public Vector3 GetGravityFieldDirection(Vector3 worldPosition)
	{
		return -transform.up;
	}
	
	/// <summary>
	/// Forgets the character without telling it, for when it is taken out of its fields by other
	/// means (death, respawn). A later exit of its colliders is then ignored.
	/// </summary>
	public void ForceRemoveCharacter(MonoBehaviour character)
	{
		m_CharacterColliders.Remove(character);
	}
	
	private void OnTriggerEnter(Collider other)
	{
		MonoBehaviour character = GetCharacter(other);
		if(character != null)
		{
			int count;
			m_CharacterColliders.TryGetValue(character, out count);
			m_CharacterColliders[character] = count + 1;
			if(count == 0)
			{
				EnterCharacter(character);
			}
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		MonoBehaviour character = GetCharacter(other);
		int count;
		if(character != null && m_CharacterColliders.TryGetValue(character, out count))
		{
			if(count > 1)
			{
				m_CharacterColliders[character] = count - 1;
			}
			else
			{
				m_CharacterColliders.Remove(character);
				ExitCharacter(character);
			}
		}
	}
	
	// The controller a collider belongs to: the hero of a hit box, or a controller registered
	// against its own collider (the enemies). Null for anything else.
	private MonoBehaviour GetCharacter(Collider other)
	{
		HitBox hitBox = m_ColliderObjectsManager.GetColliderComponent<HitBox>(other);
		if(hitBox != null && hitBox.Hero != null)
		{
			return hitBox.Hero;
		}
		return m_ColliderObjectsManager.GetColliderComponent<RaycastCharacterController>(other);
	}
	
	private void EnterCharacter(MonoBehaviour character)
	{
		if(character is RaycastCharacterController)
		{
			((RaycastCharacterController)character).EnterPotentialGravityField(this);
		}
		else if(character is NewRaycastCharacterController)
		{
			GravityFieldManager gravityFieldManager = ((NewRaycastCharacterController)character).ComponentCache.RetrieveComponent<GravityFieldManager>();
			if(gravityFieldManager != null)
			{
				gravityFieldManager.EnterPotentialGravityField(this);
			}
		}
	}
	
	private void ExitCharacter(MonoBehaviour character)
	{
		if(character is RaycastCharacterController)
		{
			((RaycastCharacterController)character).ExitPotentialGravityField(this);
		}
		else if(character is NewRaycastCharacterController)
		{
			GravityFieldManager gravityFieldManager = ((NewRaycastCharacterController)character).ComponentCache.RetrieveComponent<GravityFieldManager>();
			if(gravityFieldManager != null)
			{
				gravityFieldManager.ExitPotentialGravityField(this);
			}
		}
	}
}

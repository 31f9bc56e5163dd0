/*
 * This platform teleports characters that touch it to m_Target, and players only when
 * m_CanTeleportPlayer is set. With an animation, the character is parked far away and a timer of
 * the clip's length goes into parallel lists, so index a of each list belongs to one teleport.
 * DoUpdate counts those timers down and moves the character when its timer drops below zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class Teleporter : Platform
{
	public Transform m_Target;
	public Animation m_Animation;
	public bool m_CanTeleportPlayer;

	private List<float> m_Timers;
	private List<NewRaycastCharacterController> m_Characters;

	protected override void DoStart()
	{
		m_Timers = new List<float>(4);
		m_Characters = new List<NewRaycastCharacterController>(4);
	}

	protected override void DoUpdate(float deltaTime)
	{
		for (int a = 0; a < m_Timers.Count; ++a)
		{
			if (m_Timers[a] >= 0.0f)
			{
				m_Timers[a] -= deltaTime;
				// Clearing the entry makes each character move only once, even though its timer
				// keeps being checked.
				if (m_Timers[a] < 0.0f && m_Characters[a] != null)
				{
					m_Characters[a].SetPosition(m_Target.position);
					m_Characters[a] = null;
				}
			}
		}
	}
	
	protected override void DoAction(RaycastCollider collider, NewRaycastCharacterController character)
	{
		if (!character.CompareTag("Player") || m_CanTeleportPlayer)
		{
			if (m_Animation)
			{
				m_Animation.Play ();
				int index = -1;
				for (int a = 0; a < m_Timers.Count; ++a)
				{
					// A finished slot is reused, so the lists grow only while teleports overlap.
					if (m_Timers[a] <= 0.0f)
					{
						index = a;
						break;
					}
				}
				if (index != -1)
				{
					m_Timers[index] = m_Animation.clip.length;
					m_Characters[index] = character;
				}
				else
				{
					m_Timers.Add (m_Animation.clip.length);
					m_Characters.Add (character);
				}

				// The character waits out of sight until DoUpdate moves it to the target.
				character.SetPosition (new Vector3(1000000000.0f, 0.0f, 0.0f));
			}
			else
			{
				character.SetPosition (m_Target.position);
			}
		}
	}
}

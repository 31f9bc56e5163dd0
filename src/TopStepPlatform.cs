/*
 * Ladder top that acts as ground unless the character started climbing or its input Y is negative,
 * when overrideX reports true.
 */
using UnityEngine;

public class TopStepPlatform : LadderCollider
{
	private bool actAsGround = true;

	public override bool overrideX
	{
		get
		{
			return !actAsGround;
		}
	}

	protected override Transform ParentOnStand(RaycastCharacterController character)
	{
		if (character.StartedClimbing || character.characterInput.Y < 0)
		{
			actAsGround = false;
		}
		else
		{
			actAsGround = true;
		}
		return transform;
	}
}

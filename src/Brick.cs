/*
 * Makes a platform break when struck by a ray whose direction is DOWN: the base action runs first,
 * then the optional particles play and the collider and renderer are switched off, the same for
 * both controller types.
 */
using UnityEngine;

public class Brick : Platform
{
	public ParticleSystem particles;
	public BoxCollider myCollider;
	public MeshRenderer myRenderer;

	protected override void DoAction(RaycastCollider collider, RaycastCharacterController character)
	{
		base.DoAction(collider, character);

		if(collider.direction == RC_Direction.DOWN)
		{
			if(particles != null)
				particles.Play();

			myCollider.enabled = false;
			myRenderer.enabled = false;
		}
	}
	
	protected override void DoAction(RaycastCollider collider, NewRaycastCharacterController character)
	{
		base.DoAction(collider, character);

		if(collider.direction == RC_Direction.DOWN)
		{
			if(particles != null)
				particles.Play();
			
			myCollider.enabled = false;
			myRenderer.enabled = false;
		}
	}
}

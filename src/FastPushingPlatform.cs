/*
 * Bumper that, on contact, throws a character away from its centre and plays a squash: x and y
 * scale grow linearly to expansionScale over expansionTime, then shrink back over the same time.
 * Push velocity is proportional to the offset from the platform centre, scaled separately by
 * strength and verticalStrength. The older controller has its velocity replaced and is marked
 * repelled for repulsionTime. The newer controller receives the push as added velocity.
 * BalloonCollision applies the same push, based on the balloon's position, to the controller two
 * parents above the balloon.
 */
using UnityEngine;

public class FastPushingPlatform : Platform
{
	public float strength = 10.0f;
	public float verticalStrength = 10.0f;
	public float repulsionTime = 1.0f;
	float expansionTimer = 0.0f;

	public float expansionScale = 1.5f;
	Vector3 startScale = Vector3.zero;
    Vector3 expandedScale = Vector3.zero;
	public float expansionTime = 0.1f;

    State currentState = State.IDLE;

    private enum State
    {
        IDLE,
        EXPANDING,
        CONTRACTING
    }

    protected override void DoStart()
    {
        startScale = transform.localScale;
        expandedScale = transform.localScale * expansionScale;
        // Depth is kept unscaled, so only width and height swell.
        expandedScale.z = transform.localScale.z;
    }

    protected override void DoUpdate(float deltaTime)
    {
        switch(currentState)
        {
            case State.IDLE:
                break;

            case State.EXPANDING:
                expansionTimer += deltaTime;
                // The two weights always sum to 1; with expansionTime 0.1 and the timer at 0.05,
                // the scale is halfway between start and expanded.
                transform.localScale = (1 - expansionTimer / expansionTime) * startScale + (expansionTimer / expansionTime) * expandedScale;
                if(expansionTimer >= expansionTime)
                {
                    currentState = State.CONTRACTING;
                    expansionTimer = 0.0f;
                }
                break;

            case State.CONTRACTING:
                expansionTimer += deltaTime;
                transform.localScale = (1 - expansionTimer / expansionTime) * expandedScale + (expansionTimer / expansionTime) * startScale;
                if(expansionTimer >= expansionTime)
                {
                    currentState = State.IDLE;
                    expansionTimer = 0.0f;
                }
                break;
        }
    }

    protected override void DoAction(RaycastCollider collider, RaycastCharacterController character)
    {
        base.DoAction(collider, character);
        
        //enable the repulsion effect
        Vector3 direction = Vector3.zero;

        
        // The push grows with distance from the centre. With the character 0.5 to the right and 1
        // above, and both strengths at 10, the velocity becomes (5, 10); a hit dead centre gives
        // no push.
        direction.x = strength * (character.transform.position.x - transform.position.x);
            direction.y = verticalStrength * (character.transform.position.y - transform.position.y);
        
        //only a one time in world direction
        character.Velocity = direction;

        character.isRepelled = true;
        character.repelledTime = repulsionTime;
        // Setting EXPANDING does not reset expansionTimer.
        currentState = State.EXPANDING;
    }

    protected override void DoAction(RaycastCollider collider, NewRaycastCharacterController character)
    {
        base.DoAction(collider, character);
        
        Vector3 direction = Vector3.zero;

        
        direction.x = strength * (character.transform.position.x - transform.position.x);
        direction.y = verticalStrength * (character.transform.position.y - transform.position.y);
    
        //only a one time in world direction
        character.AddedVelocity = direction;
        currentState = State.EXPANDING;
    }

    public void BalloonCollision(Balloon balloon)
    {
        Vector3 direction = Vector3.zero;
        // The balloon must be a grandchild of an object that has a RaycastCharacterController.
        RaycastCharacterController character = balloon.transform.parent.parent.GetComponent<RaycastCharacterController>();

        
        // The offset is taken from the balloon, not from the character, so the push direction
        // depends on where the balloon sits.
        direction.x = strength * (balloon.transform.position.x - transform.position.x);
        direction.y = verticalStrength * (balloon.transform.position.y - transform.position.y);

        
        //only a one time in world direction
        character.Velocity = direction;

        character.isRepelled = true;
        character.repelledTime = repulsionTime;
        currentState = State.EXPANDING;
    }

}

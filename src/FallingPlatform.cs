/*
 * Platform that starts a collapse when a character first touches it. After stableTime it shakes up
 * and down around its enabled height for shakingTime, then falls at fallingSpeed. Contacts from a
 * downward ray are added with true, and all other contacts with false. Older-controller characters
 * are moved with the shake and given the falling speed in DoEarlyUpdateCharacter. Only DoOnEnable
 * resets the state to IDLE and re-reads the reference height.
 */
using UnityEngine;

public class FallingPlatform : Platform
{
    public float stableTime = 2.0f;
    public float shakingTime = 1.0f;
    public float shakingSpeed = 5.0f;
    public float shakingHeight = 0.25f;
    public float fallingSpeed = 2.0f;

    float stableTimer = 0.0f;
    float shakingTimer = 0.0f;
    float startHeight = 0.0f;
    /// <summary>
    /// Shake direction, +1 up or -1 down; it flips when the platform passes either edge of the
    /// shake band.
    /// </summary>
    int moveY = 1;

    protected State currentState = State.IDLE;
    protected enum State {IDLE, BEFORE_SHAKE, SHAKING, FALLING}

    protected override void DoOnEnable ()
    {
        startHeight = transform.position.y;
        currentState = State.IDLE;
    }

    protected override void DoUpdate (float deltaTime)
    {
        switch(currentState)
        {
            case State.IDLE:
                break;
            case State.BEFORE_SHAKE:
                stableTimer += deltaTime;
                if(stableTimer > stableTime)
                {
                    stableTimer = 0.0f;
                    currentState = State.SHAKING;
                }
                break;

            case State.SHAKING:

                transform.Translate(0.0f, moveY * shakingSpeed * deltaTime, 0.0f);

                // With startHeight 0 and shakingHeight 0.25, the band is ±0.125; at speed 5 and a
                // delta of 0.02, each step is 0.1, so the platform can pass an edge by up to one
                // step before reversing.
                if(transform.position.y > startHeight + shakingHeight / 2.0f)
                {
                    moveY = -1;
                }
                else if(transform.position.y < startHeight - shakingHeight / 2.0f)
                {
                    moveY = 1;
                }

                shakingTimer += deltaTime;
                // A strict comparison means the fall starts on the first update after shakingTime
                // has been exceeded.
                if(shakingTimer > shakingTime)
                {
                    shakingTimer = 0.0f;
                    currentState = State.FALLING;
                }
                break;

            case State.FALLING:

                // Only the vertical part is overwritten; other velocity components are kept.
                Vector3 vel = velocity;
                vel.y = -fallingSpeed;
                velocity = vel;
                break;

        }
    }

    protected override void DoAction(RaycastCollider collider, RaycastCharacterController character)
    {
        // A downward-facing ray means the character touched the top surface.
        if(collider.direction == RC_Direction.DOWN)
            AddCharacter(character, true);
        else
            AddCharacter(character, false);
    }

    protected override void DoAction(RaycastCollider collider, NewRaycastCharacterController character)
    {
        if(collider.direction == RC_Direction.DOWN)
            AddCharacter(character, true);
        else
            AddCharacter(character, false);
    }

    protected override void DoAddCharacter (RaycastCharacterController character)
    {
        // Only the first contact starts the sequence; contacts made later do not restart the
        // timers.
        if(currentState == State.IDLE)
        {
            currentState = State.BEFORE_SHAKE;
        }
    }

    protected override void DoAddCharacter(NewRaycastCharacterController character)
    {
        if(currentState == State.IDLE)
        {
            currentState = State.BEFORE_SHAKE;
        }
    }

    protected override void DoEarlyUpdateCharacter (RaycastCharacterController character)
    {
        switch(currentState)
        {
            case State.IDLE:
                break;

            case State.BEFORE_SHAKE:
                break;

            case State.SHAKING:
                // The character is translated by the same shake amount, using its own frame time,
                // so it stays on the moving surface.
                character.transform.Translate(0.0f, moveY * shakingSpeed * character.RealFrameTime, 0.0f);
                break;

            case State.FALLING:

                Vector3 vel = character.Velocity;
                // The character's vertical velocity is forced to match the fall so it stays on the
                // platform.
                vel.y = -fallingSpeed; 
                character.Velocity = vel;
                break;
            
        }
    }
}

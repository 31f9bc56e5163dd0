/*
 * A platform that, once characters stand on it, sinks by m_DownwardsLength, rises to length above
 * its start height, then drops back to rest and idles. While a character is on it, its jump is
 * disabled and its jump velocity zeroed, and the prior values are saved in lists kept
 * index-aligned with m_CharactersInteracting; removal restores them. At the top of the rise a
 * bounce flag opens. In that window, characters that pressed jump (or every character, when
 * m_Automatic is set) get an upward velocity of bounciness and are forced into the jumping state.
 * Matching overloads serve the two controller types.
 */
using UnityEngine;
using System.Collections.Generic;

public class BouncingPlatformAuto : Platform
{
    public float bounciness = 10;
    public float speed = 5;
    public float length = 1;

    public bool m_Automatic = false;
    public float m_DownwardsLength = 0;

    /// <summary>
    /// Captured on enable; every travel limit in DoUpdate is measured from this height.
    /// </summary>
    private float startHeight = 0;

    private enum State
    {
        IDLE,
        e_DownwardsMove,
        BOUNCING,
        RESETTING
    }

    /// <summary>
    /// These three lists share indices with m_CharactersInteracting, so an add or a remove must
    /// touch all of them at the same index.
    /// </summary>
    private List<float> m_PlayerJumpVelocityBuffers;
    private List<bool> m_PlayerJumpInput;
    private List<bool> m_PlayerCanJumpBuffers;

    /// <summary>
    /// Set when the rise passes its top and cleared by the first RESETTING update, so it stays true
    /// for the late updates between those two updates.
    /// </summary>
    private bool m_BouncePlayers = false;

    private State currentState = State.IDLE;

    private void OnEnable()
    {
        startHeight = transform.position.y;
    }

    protected override void DoStart()
    {
        m_PlayerJumpVelocityBuffers = new List<float>(4);
        m_PlayerJumpInput = new List<bool>(4);
        m_PlayerCanJumpBuffers = new List<bool>(4);
        KeepsInertia = false;
    }

    protected override void DoUpdate(float deltaTime)
    {
        // Example with startHeight 0, m_DownwardsLength 0.5 and length 1: the platform sinks until
        // y is below -0.5, rises until y is above 1, then falls until it is below 0 and snaps to
        // 0.
        switch(currentState)
        {
            case State.IDLE:
                break;
            case State.e_DownwardsMove:
                transform.Translate(0, -speed * deltaTime, 0, Space.World);
                // The comparison is strict, so even with m_DownwardsLength 0 the platform moves
                // one step below its start before it rises.
                if (transform.position.y < startHeight - m_DownwardsLength)
                {
                    currentState = State.BOUNCING;
                }
                break;
            case State.BOUNCING:
                transform.Translate(0, speed * deltaTime, 0, Space.World);
                if (transform.position.y > startHeight + length)
                {
                    currentState = State.RESETTING;
                    m_BouncePlayers = true;
                }
                break;
            case State.RESETTING:
                m_BouncePlayers = false;
                transform.Translate(0, -speed * deltaTime, 0, Space.World);
                if (transform.position.y < startHeight)
                {
                    // A step can overshoot the rest height, so the position is snapped back to the
                    // exact start height.
                    transform.position = new Vector3(transform.position.x, startHeight, transform.position.z);
                    currentState = State.IDLE;
                }
                break;
        }
    }

    protected override void DoAction(RaycastCollider collider, RaycastCharacterController character)
    {
        // The second argument is true only for a downward hit by a character that is not flying
        // with a balloon.
        if (collider.direction == RC_Direction.DOWN && character.State != CharacterState.FLYING_BALLOON)
            AddCharacter(character, true);
        else
            AddCharacter(character, false);
    }

    protected override void DoAction(RaycastCollider collider, NewRaycastCharacterController character)
     {
        if (collider.direction == RC_Direction.DOWN &&
            character.ComponentCache.RetrieveComponent<ControllerStateManager>().State != CharacterState.FLYING_BALLOON)
            AddCharacter(character, true);
        else
            AddCharacter(character, false);
    }

    protected override void DoAddCharacter(RaycastCharacterController character)
    {
        m_PlayerJumpVelocityBuffers.Add(character.jump.jumpVelocity);
        m_PlayerJumpInput.Add(false);

        character.onBouncingPlatform = true;
        // The double-jump flag is copied into the character's own buffer before it is cleared.
        character.canDoubleJumpBuffer = character.jump.canDoubleJump;
        // A ledge-hanging character keeps its jump values.
        if (!character.IsLedgeHanging)
        {
            character.jump.canDoubleJump = false;
            character.jump.jumpVelocity = 0;
        }

        m_PlayerCanJumpBuffers.Add(character.jump.m_JumpEnabled);
        character.jump.m_JumpEnabled = false;
    }

    protected override void DoAddCharacter(NewRaycastCharacterController character)
    {
        ControllerStateManager stateManager = character.ComponentCache.RetrieveComponent<ControllerStateManager>();
        AirMovement airMovement = character.ComponentCache.RetrieveComponent<AirMovement>();

        m_PlayerJumpVelocityBuffers.Add(airMovement.Jump.m_JumpVelocity);
        m_PlayerJumpInput.Add(false);

        stateManager.OnBouncingPlatform = true;
        if (!stateManager.IsLedgeHanging)
            airMovement.Jump.m_JumpVelocity = 0;

        m_PlayerCanJumpBuffers.Add(airMovement.Jump.m_JumpEnabled);
        airMovement.Jump.m_JumpEnabled = false;
    }

    protected override void DoRemoveCharacter(RaycastCharacterController character)
    {
        // This needs the character to still be in m_CharactersInteracting, because the buffers are
        // read and removed at its index.
        int index = m_CharactersInteracting.IndexOf(character);

        character.jump.jumpVelocity = m_PlayerJumpVelocityBuffers[index];
        character.jump.m_JumpEnabled = m_PlayerCanJumpBuffers[index];
        character.onBouncingPlatform = false;

        m_PlayerJumpVelocityBuffers.RemoveAt(index);
        m_PlayerJumpInput.RemoveAt(index);
        m_PlayerCanJumpBuffers.RemoveAt(index);
    }

    protected override void DoRemoveCharacter(NewRaycastCharacterController character)
    {
        int index = m_CharactersInteracting.IndexOf(character);

        ControllerStateManager stateManager = character.ComponentCache.RetrieveComponent<ControllerStateManager>();
        AirMovement airMovement = character.ComponentCache.RetrieveComponent<AirMovement>();

        airMovement.Jump.m_JumpVelocity = m_PlayerJumpVelocityBuffers[index];
        stateManager.OnBouncingPlatform = false;
        airMovement.Jump.m_JumpEnabled = m_PlayerCanJumpBuffers[index];

        m_PlayerJumpVelocityBuffers.RemoveAt(index);
        m_PlayerJumpInput.RemoveAt(index);
        m_PlayerCanJumpBuffers.RemoveAt(index);
    }

    protected override void DoLateUpdateCharacter(RaycastCharacterController character)
    {
        // Any character on the platform starts a cycle from idle; a cycle already under way is not
        // restarted.
        if (currentState == State.IDLE)
        {
            currentState = State.e_DownwardsMove;
        }

        int index = m_CharactersInteracting.IndexOf(character);

        // A press is latched here, so one made during the sink or rise still counts when the
        // bounce window opens.
        if (character.characterInput.jumpButtonDown)
            m_PlayerJumpInput[index] = true;

        if(m_BouncePlayers)
        {
            if (m_Automatic || m_PlayerJumpInput[index])
            {
                // Only characters that are grounded, not hanging and still flagged on the platform
                // are launched; the others just release the platform below.
                if (!character.IsLedgeHanging && character.State != CharacterState.FALLING && character.State != CharacterState.AIRBORNE && character.onBouncingPlatform)
                {                   
                    Vector3 newVelocity = character.Velocity;
                    newVelocity.y = bounciness;
                    character.Velocity = newVelocity;

                    character.jumpingOutOfBouncingPlatform = true;
                    character.ForceSetCharacterState(CharacterState.JUMPING);
                    
                }

                // A character released here gets its jump velocity back whether or not it was
                // launched, but m_JumpEnabled stays off until removal.
                character.onBouncingPlatform = false;
                character.jump.jumpVelocity = m_PlayerJumpVelocityBuffers[index];
            }
            
            // The latch clears on each late update in the window, so a press cannot carry over to
            // the next cycle.
            m_PlayerJumpInput[index] = false;
        }
    }

    protected override void DoLateUpdateCharacter(NewRaycastCharacterController character)
    {
        if (currentState == State.IDLE)
        {
            currentState = State.e_DownwardsMove;
        }

        int index = m_CharactersInteracting.IndexOf(character);

        NewSimpleCharacterInput input = character.ComponentCache.RetrieveComponent<NewSimpleCharacterInput>();

        if (input.jumpButtonDown)
            m_PlayerJumpInput[index] = true;

        if(m_BouncePlayers)
        {
            ControllerStateManager stateManager = character.ComponentCache.RetrieveComponent<ControllerStateManager>();
            AirMovement airMovement = character.ComponentCache.RetrieveComponent<AirMovement>();

            if (m_Automatic || m_PlayerJumpInput[index])
            {
                if (!stateManager.IsLedgeHanging && stateManager.State != CharacterState.FALLING && stateManager.State != CharacterState.AIRBORNE && stateManager.OnBouncingPlatform)
                {
                    // Here the launch follows the platform's own up axis, cast to 2D, and is
                    // applied through AddedVelocity rather than by overwriting Velocity.
                    character.AddedVelocity = (Vector2)myTransform.up * bounciness;

                    stateManager.ForceSetCharacterState(CharacterState.JUMPING);
                }

                stateManager.OnBouncingPlatform = false;
                airMovement.Jump.m_JumpVelocity = m_PlayerJumpVelocityBuffers[index];
            }

            m_PlayerJumpInput[index] = false;
        }
    }
}

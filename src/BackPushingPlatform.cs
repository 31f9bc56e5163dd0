/*
 * Runs a platform that waits, pushes out along one chosen axis until it is `length` away from
 * where it was enabled, backs up until it passes that point again, and then waits once more.
 * DoUpdate drives the cycle by writing the inherited velocity each update. For forward and back
 * axes, OnTriggerStay finds characters in front of the moving face and lists them in
 * m_SidewaysCharacters, and DoUpdate re-adds them every update so they are marked as pushed along
 * the current travel direction. When the platform turns around or comes home, m_BouncePlayers
 * stays set until the next DoUpdate: the late character update hands the platform velocity to
 * characters, and the list is then cleared. Every state entry goes through EnterState, which
 * notifies the handlers added with RegisterEnteredDelegate.
 */
using UnityEngine;
using System.Collections.Generic;
public class BackPushingPlatform : Platform
{
    public enum BackPushingPlatformState
    {
        IDLE, PUSHING, BACKING
    }

    /// <summary>
    /// Signature for state-entry listeners; EnterState invokes it with the state that was just
    /// entered.
    /// </summary>
    public delegate void StateEntered(BackPushingPlatformState state);

    /// <summary>
    /// Which of the six axes the platform travels along; DoStart turns it into the unit vector
    /// movementAxis, and FORWARD or BACK also switches to the trigger-based pushing path.
    /// </summary>
    public Axis directionAxis;
    public float speed = 10.0f;
    public float length = 5.0f;
    /// <summary>
    /// Seconds spent idle between cycles after the first one; the first push waits m_Delay instead.
    /// </summary>
    public float intervalTime = 2.0f;
    public float m_Delay;
    /// <summary>
    /// Rays per row and per column in CheckCollisions; the spacing divides by this value minus one,
    /// so it needs to be above 1.
    /// </summary>
    public float collisionLengthNumber = 5.0f;
    /// <summary>
    /// Counts down the initial delay; once it goes negative it stays negative, and only
    /// intervalTimer gates later pushes.
    /// </summary>
    float m_DelayTimer;
    float intervalTimer;
    BackPushingPlatformState currentState;
    /// <summary>
    /// +1 while pushing and -1 while backing; multiplied with movementAxis it gives the current
    /// world travel direction.
    /// </summary>
    float direction = 1.0f;
    Vector3 startPosition = Vector3.zero;
    Vector3 movementAxis;
    /// <summary>
    /// Set on the update that turns the platform around or returns it home, and cleared at the
    /// start of the following DoUpdate; while it is set, DoLateUpdateCharacter copies the platform
    /// velocity onto characters.
    /// </summary>
    bool m_BouncePlayers;
    StateEntered m_StateEntered;

    /// <summary>
    /// Characters that OnTriggerStay found in front of a forward- or back-moving face.
    /// </summary>
    List<MonoBehaviour> m_SidewaysCharacters;

    BoxCollider m_Trigger;
    /// <summary>
    /// Original trigger size, kept so DoRemoveCharacter can undo the 1.25x enlargement made in
    /// DoAddCharacter.
    /// </summary>
    Vector3 m_TriggerSize;

    private void OnEnable()
    {
        // Both the push-distance test and the return test measure from this point, so re-enabling
        // the platform at another spot moves its whole travel range.
        startPosition = transform.position;
        // Each enable restarts the full initial delay before the first push.
        m_DelayTimer = m_Delay;
        EnterState(BackPushingPlatformState.IDLE);
    }

    protected override void DoStart ()
    {
        switch(directionAxis)
        {
            case Axis.UP:
                movementAxis = Vector3.up;
                break;
            case Axis.DOWN:
                movementAxis = Vector3.down;
                break;
            case Axis.LEFT:
                movementAxis = Vector3.left;
                break;
            case Axis.RIGHT:
                movementAxis = Vector3.right;
                break;
            case Axis.BACK:
                movementAxis = Vector3.back;
                break;
            case Axis.FORWARD:
                movementAxis = Vector3.forward;
                break;
        }
        // If directionAxis matched none of the cases, movementAxis stays zero and the platform
        // never moves.
        EnterState(BackPushingPlatformState.IDLE);
        KeepsInertia = false;
        m_SidewaysCharacters = new List<MonoBehaviour>(4);
        // The newer-controller hooks resize m_Trigger, so the object needs a trigger BoxCollider;
        // if there are several, the last one returned is used.
        BoxCollider[] colliders = GetComponents<BoxCollider>();
        foreach(BoxCollider collider in colliders)
        {
            if(collider.isTrigger)
            {
                m_Trigger = collider;
                m_TriggerSize = m_Trigger.size;
            }
        }
    }

    /// <summary>
    /// Casts a grid of collisionLengthNumber by collisionLengthNumber rays from the leading z face,
    /// each as long as one frame of travel, and adds any player or enemy it hits. For example, with
    /// 5 rays and a width of 2, xDist is 0.5 and the rays sit at offsets 0, 0.5, 1, 1.5 and 2,
    /// covering both edges.
    /// </summary>
    private void CheckCollisions()
    {
        if(directionAxis == Axis.FORWARD || directionAxis == Axis.BACK)
        {
            float xDist = transform.collider.bounds.size.x / (collisionLengthNumber - 1);
            float yDist = transform.collider.bounds.size.y / (collisionLengthNumber - 1);

            Vector3 startCheckPos = transform.collider.bounds.center;
            // Comparing the signed travel direction picks the leading face: the front face when
            // moving forward, the rear face when backing.
            if(direction * movementAxis == Vector3.forward)
            {
                startCheckPos.z += transform.collider.bounds.size.z / 2.0f;
            }
            else if(direction * movementAxis == Vector3.back)
            {
                startCheckPos.z -= transform.collider.bounds.size.z / 2.0f;
            }
            // Shift to the lower-left corner of that face so the grid spans it fully.
            startCheckPos.x -= transform.collider.bounds.size.x / 2.0f;
            startCheckPos.y -= transform.collider.bounds.size.y / 2.0f;

            Ray ray;
            RaycastHit hitInfo;
            bool hit = false;

            for(int y = 0; y < collisionLengthNumber; y++)
            {
                for(int x = 0; x < collisionLengthNumber; x++)
                {
                    ray = new Ray(startCheckPos + Vector3.right * x * xDist + Vector3.up * y * yDist, direction * movementAxis);
                    hit = Physics.Raycast(ray, out hitInfo, speed * RaycastCharacterController.FrameTime);

                    if(hit)
                    {
                        if(hitInfo.collider.CompareTag("Player"))
                        {
                            AddCharacter(m_ColliderObjectsManager.GetColliderComponent<HitBox>(hitInfo.collider).Hero, true);
                        }
                        else if(hitInfo.collider.CompareTag("Enemy"))
                        {
                            AddCharacter(m_ColliderObjectsManager.GetColliderComponent<EnemyBounceAndFall>(hitInfo.collider), true);
                        }
                    }           
                }
            }
        }
    }

    protected override void DoUpdate (float deltaTime)
    {
        // After a bounce the listed characters have just received the platform velocity, so the
        // list is dropped to stop them from being re-attached.
        if(m_BouncePlayers)
        {
            m_SidewaysCharacters.Clear();
        }

        // Re-adds every listed character each update, so they keep interacting with the platform
        // between trigger callbacks.
        for(int i = 0; i < m_SidewaysCharacters.Count; i++)
        {
            AddCharacter(m_SidewaysCharacters[i], true);
        }
        m_BouncePlayers = false;

        switch(currentState)
        {
            case BackPushingPlatformState.IDLE: 
                velocity = Vector2.zero;
            
                // With m_Delay 0 the timer starts at 0, drops below zero on the first update and
                // triggers an immediate push; with m_Delay 1 and intervalTime 2, the first push
                // comes after about 1 second and later ones 2 seconds after each return.
                if(m_DelayTimer >= 0.0f)
                {
                    m_DelayTimer -= deltaTime;
                    if(m_DelayTimer < 0.0f)
                    {
                        intervalTimer = 0.0f;
                        EnterState(BackPushingPlatformState.PUSHING);
                        direction = 1.0f;
                    }
                }
                else
                {
                    intervalTimer += deltaTime;

                    if(intervalTimer >= intervalTime)
                    {
                        intervalTimer = 0.0f;
                        EnterState(BackPushingPlatformState.PUSHING);
                        direction = 1.0f;
                    }
                }
                break;
        
            case BackPushingPlatformState.PUSHING:
                velocity = direction * movementAxis * speed;

                // This is the straight-line distance from startPosition, so the turn happens once
                // the platform is at least `length` away, overshooting by up to one update of
                // travel.
                if(Vector3.Distance(startPosition, transform.position) >= length)
                {
                    EnterState(BackPushingPlatformState.BACKING);
                    // velocity still holds the outward push set above, so on this turn-around the
                    // late update throws characters forward.
                    m_BouncePlayers = true;
                    direction = -1.0f;
                }
           
                    break;
        
            case BackPushingPlatformState.BACKING:
                velocity = direction * movementAxis * speed;

                // The projection onto the axis turns negative only after the platform has passed
                // its start point going back. At that moment velocity is the backward value, which
                // the characters then receive.
                if(Vector3.Dot(transform.position - startPosition, movementAxis) < 0.0f)
                {
                    EnterState(BackPushingPlatformState.IDLE);
                    m_BouncePlayers = true;
                }
                break;
        }
    }

    /// <summary>
    /// Lists a player or enemy when it stands in front of a forward- or back-moving face, and
    /// removes it otherwise. When the platform is idle its velocity is zero, so the dot test fails
    /// and characters are removed.
    /// </summary>
    void OnTriggerStay(Collider otherCollider)
    {
        if(otherCollider.CompareTag("Player") || otherCollider.CompareTag("Enemy"))
        {
            if((directionAxis == Axis.FORWARD || directionAxis == Axis.BACK) && Vector3.Dot(otherCollider.transform.position - transform.position, velocity) > 0.0f)
            {
                // The centre offsets must fall within half of the platform size plus a quarter of
                // the other size; for example, a platform 2 wide and a character 1 wide give a
                // limit of 1.25.
                if(Mathf.Abs(otherCollider.transform.position.x - transform.position.x) < (collider.bounds.size.x + otherCollider.bounds.size.x * 0.5f) * 0.5f)
                {
                    if(Mathf.Abs(otherCollider.transform.position.y - transform.position.y) < (collider.bounds.size.y + otherCollider.bounds.size.y * 0.5f) * 0.5f)
                    {
                        if(otherCollider.CompareTag("Player"))
                        {
                            HitBox hitBox = m_ColliderObjectsManager.GetColliderComponent<HitBox>(otherCollider);
                            if(hitBox != null)
                            {
                                m_SidewaysCharacters.Add(hitBox.Hero);
                            }
                        }
                        else if(otherCollider.CompareTag("Enemy"))
                        {
                            m_SidewaysCharacters.Add(m_ColliderObjectsManager.GetColliderComponent<EnemyBounceAndFall>(otherCollider));
                        }
                        // Attach the newly listed character at once instead of waiting for the
                        // next DoUpdate, and return so the removal code below does not run.
                        AddCharacter(m_SidewaysCharacters[m_SidewaysCharacters.Count - 1], true);
                        return;
                    }
                }
            }

            // Reached for characters that are behind or beside the platform, or when the platform
            // is idle or on a sideways axis.
            if(otherCollider.CompareTag("Player"))
            {
                HitBox hitBox = m_ColliderObjectsManager.GetColliderComponent<HitBox>(otherCollider);
                if(hitBox != null)
                {
                    m_SidewaysCharacters.Remove(hitBox.Hero);
                }
            }
            else if(otherCollider.CompareTag("Enemy"))
            {
                m_SidewaysCharacters.Remove(m_ColliderObjectsManager.GetColliderComponent<EnemyBounceAndFall>(otherCollider));
            }
        }
    }

    /// <summary>
    /// On forward and back axes, contact-based base behaviour is skipped because pushing goes
    /// through the trigger path.
    /// </summary>
    protected override void DoAction (RaycastCollider collider, RaycastCharacterController character)
    {
        if(directionAxis != Axis.FORWARD && directionAxis != Axis.BACK)
            base.DoAction (collider, character);
    }

    protected override void DoAction(RaycastCollider collider, NewRaycastCharacterController character)
    {
        if(directionAxis != Axis.FORWARD && directionAxis != Axis.BACK)
            base.DoAction (collider, character);
    }

    protected override void DoAddCharacter (RaycastCharacterController character)
    {
        character.IsPushed = true;
        // The push direction is stored in the character's local space, converted from the current
        // world travel direction.
        character.PushedAwayDirection = character.transform.InverseTransformDirection(direction * movementAxis);
    }

    protected override void DoAddCharacter(NewRaycastCharacterController character)
    {
        ControllerStateManager stateManager = character.ComponentCache.RetrieveComponent<ControllerStateManager>();

        stateManager.IsPushed = true;
        stateManager.PushedAwayDirection = character.transform.InverseTransformDirection(direction * movementAxis);
        // While a newer-controller character is attached, the trigger is grown to 1.25 times its
        // original size; DoRemoveCharacter restores it when only one interacting character is
        // counted.
        m_Trigger.size = m_TriggerSize * 1.25f;
    }

    protected override void DoRemoveCharacter(NewRaycastCharacterController character)
    {
        if(m_CharactersInteracting.Count == 1)
        {
            m_Trigger.size = m_TriggerSize;
        }
    }

    protected override void DoLateUpdateCharacter (RaycastCharacterController character)
    {
        // Only on the update after a turn-around or return; the older controller has its velocity
        // replaced outright.
        if(m_BouncePlayers)
        {
            character.Velocity = velocity;
        }
    }

    protected override void DoLateUpdateCharacter(NewRaycastCharacterController character)
    {
        if(m_BouncePlayers)
        {
            // The newer controller receives the platform velocity as added velocity rather than as
            // a replacement.
            character.AddedVelocity = velocity;
        }
    }

    void EnterState(BackPushingPlatformState state)
    {
        // The state is stored before handlers run, so listeners that query the platform already
        // see the new state.
        currentState = state;

        if(m_StateEntered != null)
        {
            m_StateEntered(state);
        }
    }

    /// <summary>
    /// Handlers are combined into the multicast delegate; nothing here removes them.
    /// </summary>
    public void RegisterEnteredDelegate(StateEntered handler)
    {
        m_StateEntered += handler;
    }
}

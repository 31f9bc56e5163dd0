/*
 * Trigger zone that players interact with. Entering notifies the "reached" delegates and points
 * the player's controller at this object. It also starts an interaction unless player input is
 * required or the cooldown is running. Leaving notifies the "left" delegates, clears that pointer
 * and stops the interaction. Starting sends an e_PlayerInteracted game event carrying this object
 * and the player, then calls the interacted delegates. Stopping calls the stopped delegates and
 * starts the active-interaction cooldown. A player respawn clears both cooldowns.
 */
using UnityEngine;

/// <summary>
/// Payload of the e_PlayerInteracted event. Each object reuses one instance, so its player field
/// holds the most recent interactor.
/// </summary>
public class InteractionEventData : PlayerEventData
{
    public InteractiveObject m_InteractiveObject;
}

public class InteractiveObject : QuestObject
{
    public bool m_RequiresInputFromPlayer = false;
    /// <summary>
    /// Only stored here; this class never reads it. InteractiveDialogue switches it off while its
    /// dialogue runs.
    /// </summary>
    public bool PlayerCanStopInteraction
    {
        get { return m_PlayerCanStopInteraction; }
        set { m_PlayerCanStopInteraction = value; }
    }
    bool m_PlayerCanStopInteraction = true;
    /// <summary>
    /// Set true in Start. While false, StartInteractionWithPlayer does nothing.
    /// </summary>
    public bool PlayerCanInteract { get; set; }
    /// <summary>
    /// Goes false for m_ActiveInteractionCooldown seconds after each stop, and goes back to true as
    /// soon as an interaction starts.
    /// </summary>
    public bool PlayerCanActiveInteract
    {
        get
        {
            return (m_ActiveInteractionCooldownTimer <= 0f);
        }
    }
    /// <summary>
    /// Seconds after an interaction starts during which entering the trigger will not start another
    /// one automatically.
    /// </summary>
    public float m_InteractionCooldown = 0f;
    float m_CooldownTimer = 0f;
    public float m_ActiveInteractionCooldown = 0f;
    float m_ActiveInteractionCooldownTimer = 0f;

    EventManager m_EventManager;
    GameEvent m_InteractionEvent;
    InteractionEventData m_InteractionEventData;

    /// <summary>
    /// Each event keeps one multicast delegate. Registering adds to it, nothing here removes a
    /// listener, and a null delegate means no listeners.
    /// </summary>
    public delegate void InteractionDelegate(MonoBehaviour controller);
    InteractionDelegate m_PlayerReachedObject;
    InteractionDelegate m_PlayerInteracted;
    InteractionDelegate m_PlayerLeftObject;
    InteractionDelegate m_PlayerStoppedInteraction;

    protected ColliderObjectsManager m_ColliderObjectManager;

    /// <summary>
    /// Set on every player entry that has a hit box. The exit path only runs its stop logic for an
    /// entry tracked this way.
    /// </summary>
    bool m_Interacting = false;
    /// <summary>
    /// The new-style interaction manager this object last assigned itself to, kept so OnDisable can
    /// clear it.
    /// </summary>
    InteractionManager m_InteractionManager = null;

    void OnDisable()
    {
        // The manager is cleared only if it still points here, since another object may have taken
        // it over.
        if (m_InteractionManager != null && m_InteractionManager.InteractiveObject == this)
        {
            m_InteractionManager.InteractiveObject = null;
            m_InteractionManager = null;
        }
    }

    void Start()
    {

        m_EventManager = EventManager.Instance;

        m_InteractionEventData = new InteractionEventData();
        m_InteractionEventData.m_InteractiveObject = this;
        m_InteractionEvent = new GameEvent();
        m_InteractionEvent.m_Type = GameEventType.e_PlayerInteracted;
        m_InteractionEvent.m_Data = m_InteractionEventData;

        m_ColliderObjectManager = ColliderObjectsManager.Instance;

        EventManager.Instance.RegisterListener(GameEventType.e_PlayerRespawn, PlayerRespawned);

        PlayerCanInteract = true;
    }

    void Update()
    {
        // Fetches the manager again if the singleton was not available yet in Start.
        if (m_ColliderObjectManager == null)
        {
            m_ColliderObjectManager = ColliderObjectsManager.Instance;
        }

        // The timers keep decreasing below zero; only whether they are at or below zero matters.
        m_CooldownTimer -= FrameTimeManager.FrameTime;
        m_ActiveInteractionCooldownTimer -= FrameTimeManager.FrameTime;
    }

    public void RegisterPlayerReachedDelegate(InteractionDelegate interactionDelegate)
    {
        m_PlayerReachedObject += (interactionDelegate);
    }

    public void RegisterPlayerInteractedDelegate(InteractionDelegate interactionDelegate)
    {
        m_PlayerInteracted += (interactionDelegate);
    }

    public void RegisterPlayerLeftDelegate(InteractionDelegate interactionDelegate)
    {
        m_PlayerLeftObject += (interactionDelegate);
    }

    public void RegisterPlayerStoppedInteractionDelegate(InteractionDelegate interactionDelegate)
    {
        m_PlayerStoppedInteraction += (interactionDelegate);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The reached delegates fire before the controller is pointed at this object.
            OnPlayerEnteredTrigger(other);

            HitBox playerHitBox = m_ColliderObjectManager.GetColliderComponent<HitBox>(other);

            if (playerHitBox != null)
            {
                bool playerTriggered = false;

                // Old controllers hold the interactive object directly, new ones hold it through a
                // cached InteractionManager. A new controller without that manager does not count
                // as triggered.
                if (playerHitBox.Hero is RaycastCharacterController)
                {
                    ((RaycastCharacterController)playerHitBox.Hero).InteractiveObject = this;
                    playerTriggered = true;
                }
                else
                {
                    InteractionManager interactionManager = ((NewRaycastCharacterController)playerHitBox.Hero).ComponentCache.RetrieveComponent<InteractionManager>();
                    if (interactionManager != null)
                    {
                        m_InteractionManager = interactionManager;
                        interactionManager.InteractiveObject = this;
                        playerTriggered = true;
                    }
                }

                // Example: with a cooldown of 2, a player who re-enters 1.5 seconds after the last
                // start only gets the pointer set, and no interaction starts.
                if (playerTriggered && !m_RequiresInputFromPlayer && m_CooldownTimer <= 0f)
                {
                    StartInteractionWithPlayer(playerHitBox.Hero);
                }
                // Set even when no interaction started, so leaving still runs the stop path.
                m_Interacting = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            OnPlayerExitedTrigger(other);

            if (m_Interacting)
            {
                m_Interacting = false;

                HitBox playerHitBox = m_ColliderObjectManager.GetColliderComponent<HitBox>(other);

                if (playerHitBox != null)
                {
                    bool playerTriggered = false;

                    if (playerHitBox.Hero is RaycastCharacterController)
                    {
                        ((RaycastCharacterController)playerHitBox.Hero).InteractiveObject = null;
                        playerTriggered = true;
                    }
                    else
                    {
                        InteractionManager interactionManager = ((NewRaycastCharacterController)playerHitBox.Hero).ComponentCache.RetrieveComponent<InteractionManager>();
                        if (interactionManager != null)
                        {
                            // The remembered manager is forgotten only if it is the same one. The
                            // manager's own pointer is cleared either way.
                            if (m_InteractionManager == interactionManager)
                            {
                                m_InteractionManager = null;
                            }
                            interactionManager.InteractiveObject = null;
                            playerTriggered = true;
                        }
                    }

                    if (playerTriggered)
                    {
                        // Stop is sent on exit even when the start was skipped because input was
                        // required or the cooldown was running.
                        StopInteractionWithPlayer(playerHitBox.Hero);
                    }
                }
            }
        }
    }

    public void StartInteractionWithPlayer(MonoBehaviour player)
    {
        if (PlayerCanInteract)
        {
            // The shared event data is filled in just before sending, and the event goes out
            // before the delegates run.
            m_InteractionEventData.m_Player = player;
            m_EventManager.SendEvent(m_InteractionEvent);

            m_CooldownTimer = m_InteractionCooldown;
            // Starting clears the active cooldown, so PlayerCanActiveInteract is true for the
            // whole interaction.
            m_ActiveInteractionCooldownTimer = 0f;

            StartInteraction(player);
        }
    }

    void StartInteraction(MonoBehaviour player)
    {
        if (m_PlayerInteracted != null)
        {
            m_PlayerInteracted(player);
        }
    }

    /// <summary>
    /// Public route for listeners such as InteractiveDialogue to end an interaction. It skips the
    /// trigger bookkeeping of OnTriggerExit.
    /// </summary>
    public void StopInteractionWithPlayer(MonoBehaviour player)
    {
        StopInteraction(player);
    }

    void StopInteraction(MonoBehaviour player)
    {
        if (m_PlayerStoppedInteraction != null)
        {
            m_PlayerStoppedInteraction(player);
        }

        // The cooldown is set after the delegates run, even when no one is registered.
        m_ActiveInteractionCooldownTimer = m_ActiveInteractionCooldown;
    }

    void OnPlayerEnteredTrigger(Collider other)
    {
        if (m_PlayerReachedObject != null)
        {
            HitBox playerHitBox = m_ColliderObjectManager.GetColliderComponent<HitBox>(other);

            if (playerHitBox != null)
            {
                m_PlayerReachedObject(playerHitBox.Hero);
            }
        }
    }

    void OnPlayerExitedTrigger(Collider other)
    {
        if (m_PlayerLeftObject != null)
        {
            HitBox playerHitBox = m_ColliderObjectManager.GetColliderComponent<HitBox>(other);

            if (playerHitBox != null)
            {
                m_PlayerLeftObject(playerHitBox.Hero);
            }
        }
    }

    void PlayerRespawned(GameEventData data)
    {
        // Clearing both timers lets a respawned player interact right away.
        m_CooldownTimer = 0f;
        m_ActiveInteractionCooldownTimer = 0f;
    }

    /// <summary>
    /// Clears the player's pointer to an interactive object, whichever object it points at.
    /// m_InteractionManager and m_Interacting here are left unchanged.
    /// </summary>
    public void ResetInteractiveObjectInPlayer(MonoBehaviour player)
    {
        if (player is RaycastCharacterController)
        {
            ((RaycastCharacterController)player).InteractiveObject = null;
        }
        else
        {
            InteractionManager interactionManager = ((NewRaycastCharacterController)player).ComponentCache.RetrieveComponent<InteractionManager>();
            if (interactionManager != null)
            {
                interactionManager.InteractiveObject = null;
            }
        }
    }
}

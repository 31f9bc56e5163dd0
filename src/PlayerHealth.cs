/*
 * Player version of NewSimpleHealth. A hit stuns through ControllerStateManager. On death the
 * player either gets a "Died" message or runs a death sequence that stops movement, hides the
 * player and starts a respawn countdown. The countdown ends either in DoUpdate or early when an
 * e_DeathScreenBlack event arrives. Either way the DoZeroHealthAction coroutine starts, and it
 * waits 0.7 × m_DieDelay before reloading the scene or restoring the player in place.
 */
using UnityEngine;
using System.Collections;

public class PlayerHealth : NewSimpleHealth
{
    public NewRaycastCharacterController m_Controller;
    public ZeroHealthAction m_ZeroHealthAction;
    public CameraFollow4 m_Camera;

    ControllerStateManager m_StateManager;
    CameraChangeTriggerManager m_CameraTriggerManager;
    GravityFieldManager m_GravityFieldManager;
    CapeManager m_CapeManager;

    /// <summary>
    /// Seconds left before the respawn coroutine starts. A value above zero means the player is
    /// dead and waiting.
    /// </summary>
    float m_RespawnTimer;

    protected override void DoStart()
    {
        if (m_Controller == null)
        {
            m_Controller = GetComponent<NewRaycastCharacterController>();
        }
        m_PlayerEventData.m_Player = m_Controller;

        // Set the maximum health
        m_MaxHealth = GameData.Instance.PlayerMaxHealth;
        // Replaces the health set by OnEnable with the max taken from GameData.
        m_Health = m_MaxHealth;

        m_StateManager = GetComponent<ControllerStateManager>();
        m_CameraTriggerManager = GetComponent<CameraChangeTriggerManager>();
        m_GravityFieldManager = GetComponent<GravityFieldManager>();
        m_CapeManager = GetComponent<CapeManager>();

        EventManager.Instance.RegisterListener(GameEventType.e_DeathScreenBlack, DeathScreenBlackEvent);
    }

    protected override void DoUpdate()
    {
        if (m_RespawnTimer > 0f)
        {
            // Counts down with the controller's RealFrameTime, while the base invulnerability
            // timer uses FrameTimeManager.FrameTime.
            m_RespawnTimer -= m_Controller.RealFrameTime;

            if (m_RespawnTimer <= 0f)
            {
                StartCoroutine(DoZeroHealthAction());
            }
        }
    }

    protected override bool CanBeDamaged()
    {
        // Damage lands only while the controller is enabled, the invulnerable window is over, and
        // the player is neither invincible nor burning.
        return m_Controller.IsEnabled && m_InvulnerableTimer <= 0f && !m_StateManager.IsInvincible && !m_StateManager.IsBurning;
    }

    protected override void DoStun(bool isBurning)
    {
        m_StateManager.Stun(m_StunTime, m_StunDirection);
        m_StateManager.BurningStun = isBurning;
        m_StateManager.IsBurning = isBurning;
    }

    protected override void DoDie()
    {
        if (m_ZeroHealthAction == ZeroHealthAction.SEND_MESSAGE_DIED)
        {
            SendMessage("Died", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            m_EventManager.SendEvent(m_DiedEvent);

            // For example, with m_DieDelay 1 the stun and countdown last 1.25 s and the coroutine
            // adds 0.7 s, so the respawn comes about 1.95 s after death.
            m_RespawnTimer = m_DieDelay * 1.25f;

            m_StateManager.Stun(m_DieDelay * 1.25f);
            m_Controller.StopMovement();

            // Swap capes
            if (m_CapeManager != null)
            {
                m_CapeManager.SwitchCape(false);
            }

            // Kill pele
            VehicleMovement _vehicleMovement = m_Controller.ComponentCache.RetrieveComponent<VehicleMovement>();
            if (_vehicleMovement != null)
            {
                _vehicleMovement.Vehicle = null;
            }

            if (DeathParticlesEnabled && m_PopParticlesPrefab != null)
            {
                ObjectPool.Instance.Instantiate(m_PopParticlesPrefab, m_Controller.transform.position, Quaternion.identity);
            }

            m_AudioSource.StopAllSounds();
            m_AudioSource.PlayOneShotOverride(m_PopSound);

            // Re-fetched here, so children added since Start are hidden too. Respawn re-enables
            // this same array.
            m_Renderers = GetComponentsInChildren<Renderer>();
            foreach (Renderer _renderer in m_Renderers)
            {
                _renderer.enabled = false;
            }

            foreach (Projector _projector in m_Projectors)
            {
                _projector.enabled = false;
            }

            if (m_Camera != null)
            {
                m_Camera.enabled = false;
            }

            m_GravityFieldManager.ExitGravityField();
            m_CameraTriggerManager.ExitCameraTrigger();
            m_CameraTriggerManager.ChangedCameraTrigger = false;
            m_CameraTriggerManager.IsEnabled = false;
        }
    }

    void DeathScreenBlackEvent(GameEventData data)
    {
        // Acts only while a countdown is running. Zeroing the timer keeps DoUpdate from starting a
        // second coroutine.
        if (m_RespawnTimer > 0f)
        {
            m_RespawnTimer = 0f;
            StartCoroutine(DoZeroHealthAction());
        }
    }

    IEnumerator DoZeroHealthAction()
    {
        yield return new WaitForSeconds(m_DieDelay * 0.7f);

        switch (m_ZeroHealthAction)
        {
            case ZeroHealthAction.RELOAD_SCENE:
                // Reloads the current level asynchronously, so the player state below is not
                // restored.
                Application.LoadLevelAsync(Application.loadedLevel);
                break;
            case ZeroHealthAction.RESPAWN:
                {
                    // Reset the timer
                    m_RespawnTimer = 0;

                    // Set the max health, the respawn points will give she more health when needed
                    m_MaxHealth = GameData.Instance.PlayerMaxHealth + m_LevelProgressionManager.GetMaxHealth();
                    if (m_MaxHealth > GameData.Instance.m_MaxHealth)
                    {
                        m_MaxHealth = GameData.Instance.m_MaxHealth;
                    }
                    m_Health = m_MaxHealth;

                    RespawnPoint.Respawn(m_Controller);

                    m_Controller.enabled = true;

                    // Swap capes
                    if (m_CapeManager != null)
                    {
                        m_CapeManager.SwitchCape(true);
                    }

                    m_Controller.Reset();
                    m_StateManager.IsBurning = false;
                    m_StateManager.BurningStun = false;
                    // Gives the usual post-hit invulnerability right after respawning.
                    m_InvulnerableTimer = m_InvulnerableTime;

                    if (m_Camera != null)
                    {
                        m_Camera.enabled = true;
                        m_Camera.Reset();
                    }

                    // Projectors come from the Start cache, and renderers come from the array
                    // re-fetched at death.
                    foreach (Projector _projector in m_Projectors)
                    {
                        _projector.enabled = true;
                    }

                    foreach (Renderer _renderer in m_Renderers)
                    {
                        _renderer.enabled = true;
                    }

                    m_GravityFieldManager.ExitGravityField();
                    m_CameraTriggerManager.ExitCameraTrigger();
                    m_CameraTriggerManager.ChangedCameraTrigger = false;
                    m_CameraTriggerManager.IsEnabled = true;

                    // Send a respawn event
                    m_EventManager.SendEvent(m_RespawnEvent);
                }
                break;
        }
    }
}

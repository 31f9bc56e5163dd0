/*
 * Turns vehicle state changes into an animation name published through the state manager's
 * HeroAnimation, plus an eye scale switch. Start finds the state manager on this object or a
 * parent and registers UpdateStateEvent for each change. Update returns to idle once a half-second
 * shooting timer runs out. Both play helpers publish only when the name differs from the last one,
 * and OnEnable clears that memory so the next state publishes again.
 */
using UnityEngine;

public class HelicopterAnimation : MonoBehaviour
{
    private string m_CurrentAnimation = string.Empty;

    /// <summary>
    /// Set to 0.5 seconds by Shoot and counted down only in Update.
    /// </summary>
    private float m_ShootTimer;

    private VehicleStateManager m_StateManager;
    private CustomAudioSource m_AudioSource;
    private EyeBlinking m_EyeBlinking;
    private EyeSwitch m_EyeSwitch;

    private void OnEnable()
    {
        m_CurrentAnimation = string.Empty;
    }

    private void Start()
    {
        m_StateManager = GetComponent<VehicleStateManager>();
        if (m_StateManager == null)
        {
            m_StateManager = GetComponentInParent<VehicleStateManager>();
        }

        if (m_StateManager != null)
        {
            m_StateManager.RegisterListener(UpdateStateEvent);
        }

        m_AudioSource = GetComponentInParent<CustomAudioSource>();
        m_EyeBlinking = GetComponentInChildren<EyeBlinking>();
        m_EyeSwitch = GetComponent<EyeSwitch>();
    }

    private void Update()
    {
        // Return to idle at the end of the shooting animation.
        if (m_StateManager.State == VehicleState.e_Shooting && m_ShootTimer > 0f)
        {
            m_ShootTimer -= FrameTimeManager.FrameTime;
            if (m_ShootTimer <= 0f)
            {
                CrossfadeAnimation("HelicopterIdle");
                m_EyeSwitch.SwitchScales(true);
            }
        }
    }

    #region Animation state events
    
    private void UpdateStateEvent(VehicleState previousState, VehicleState currentState)
    {
        switch (currentState)
        {
            case VehicleState.e_None:
                // Emptying the name also guarantees that the next play call publishes.
                m_CurrentAnimation = string.Empty;
                m_StateManager.HeroAnimation = m_CurrentAnimation;
                m_EyeSwitch.SwitchScales(true);
                break;
            case VehicleState.e_Idle:
                Idle();
                break;
            case VehicleState.e_Moving:
                Move();
                break;
            case VehicleState.e_Shooting:
                Shoot();
                break;
            case VehicleState.e_Stunned:
                Stun();
                break;
            case VehicleState.e_Sleeping:
                Sleep();
                break;
            // Jumping gets the same handling as moving.
            case VehicleState.e_Jumping:
                Move();
                break;
            default:
                break;
        }
    }

    private void Idle()
    {
        CrossfadeAnimation("HelicopterIdle");
        m_EyeSwitch.SwitchScales(true);
    }

    private void Move()
    {
        CrossfadeAnimation("HelicopterIdle");
        m_EyeSwitch.SwitchScales(true);
    }

    private void Shoot()
    {
        m_ShootTimer = 0.5f;

        CrossfadeAnimation("HelicopterIdle");
        // The eyes stay switched off until Update's shoot timer expires or another state switches
        // them back.
        m_EyeSwitch.SwitchScales(false);
    }
    
    private void Stun()
    {
        PlayAnimation("HelicopterHurt");
        m_EyeSwitch.SwitchScales(false);
    }

    private void Sleep()
    {
        CrossfadeAnimation("HelicopterIdle");
        m_EyeSwitch.SwitchScales(true);
    }

    #endregion

    #region Animation

    /// <summary>
    /// Assigning HeroAnimation only on a change stops repeated idle or move events from
    /// republishing the same name.
    /// </summary>
    private void CrossfadeAnimation(string animationName)
    {
        if (m_CurrentAnimation.Equals(animationName) == false)
        {
            m_CurrentAnimation = animationName;
            m_StateManager.HeroAnimation = m_CurrentAnimation;
        }
    }

    private void PlayAnimation(string animationName)
    {
        if (m_CurrentAnimation.Equals(animationName) == false)
        {
            m_CurrentAnimation = animationName;
            m_StateManager.HeroAnimation = m_CurrentAnimation;
        }
    }

    #endregion
}

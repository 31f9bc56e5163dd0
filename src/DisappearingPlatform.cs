/*
 * Platform that alternates between solid and vanished on two timers. Each update it fades the
 * material alpha toward 1 or 0, swaps to a transparent material while alpha is below 1, and
 * enables the collider only while alpha is above m_DisappearancePhysicsThreshold. The starting
 * alpha decides the initial state. While inactive, it only flips back to that initial state.
 * Activate and Deactivate zero the timer so the next update re-evaluates at once.
 */
using UnityEngine;

public class DisappearingPlatform : Platform
{
    bool m_IsSolid = true;
    public float m_SolidTime = 5.0f;
    public float m_VanishedTime = 2.0f;
    
    public float m_DisappearingSpeed = 5.0f;
    public float m_DisappearancePhysicsThreshold = 0.5f;

    float m_Timer;
    float m_TargetAlpha = 1.0f;
    bool m_InitialSolid;

    public Material m_TransparentMaterial;
    Material m_OpaqueMaterial;

    Color m_Color;
    protected override void DoStart ()
    {
        m_Color = renderer.material.color;
        m_TargetAlpha = m_Color.a;
        // A material that starts fully transparent makes the platform begin vanished and run its
        // vanished timer first.
        m_IsSolid = (m_TargetAlpha != 0.0f);
        m_InitialSolid = m_IsSolid;
        m_Timer = m_IsSolid ? m_SolidTime : m_VanishedTime;
        SetCollider();
        m_ResetOnInactive = true;

        // Keep the original material so it can be restored whenever alpha returns to exactly 1.
        m_OpaqueMaterial = renderer.material;
        if(m_Color.a != 1.0f)
            renderer.material = m_TransparentMaterial;
    }

    protected override void DoUpdate (float deltaTime)
    {
        if(m_Timer >= 0.0f)
        {
            m_Timer -= deltaTime;

            if(m_Timer < 0.0f)
            {
                // While inactive, the platform flips only to return to its initial solidity. For
                // example, a platform that started solid and is now vanished turns solid, then
                // stays solid and keeps restarting its timer.
                if(m_IsActive || m_IsSolid != m_InitialSolid)
                    m_IsSolid = !m_IsSolid;
                if(m_IsSolid)
                {
                    m_TargetAlpha = 1.0f;
                    m_Timer = m_SolidTime;
                }
                else
                {
                    m_TargetAlpha = 0.0f;
                    m_Timer = m_VanishedTime;
                }
            }
        }

        float initialAlpha = m_Color.a;
        // This is an exponential approach: with speed 5 and a delta of 0.02, each update closes
        // 10% of the remaining gap.
        m_Color.a = Mathf.Lerp(m_Color.a, m_TargetAlpha, m_DisappearingSpeed * deltaTime);
        // Snap to the target so alpha reaches exactly 1 or 0, which the material-swap tests below
        // depend on.
        if(Mathf.Approximately(m_Color.a, m_TargetAlpha))
            m_Color.a = m_TargetAlpha;
        if(m_Color.a != 1.0f && initialAlpha == 1.0f)
            renderer.material = m_TransparentMaterial;
        else if(m_Color.a == 1.0f && initialAlpha != 1.0f)
            renderer.material = m_OpaqueMaterial;
        renderer.material.color = m_Color;
        SetCollider();
    }

    void SetCollider()
    {
        // The threshold is on alpha, so with 0.5 a fading-in platform gains its collider once it
        // is more than half opaque.
        if(renderer.material.color.a <= m_DisappearancePhysicsThreshold)
        {
            collider.enabled = false;
        }
        else
        {
            collider.enabled = true;
        }
    }

    protected override void Activate ()
    {
        // With the timer at 0, the next DoUpdate takes it below zero and re-evaluates the solid
        // state immediately.
        m_Timer = 0.0f;
    }

    protected override void Deactivate ()
    {
        m_Timer = 0.0f;
    }
}

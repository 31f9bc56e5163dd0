/*
 * Runs a droplet through a cycle: it hangs on the ceiling, falls, crashes, lies on the ground, and
 * then deactivates itself. A countdown timer, driven by FrameTimeManager.FrameTime, moves it to
 * the next state or disables the object when it expires. Update also animates scale and position
 * from the remaining time. Enabling the object again restarts the cycle, so the same instance can
 * be reused.
 */
using UnityEngine;

public class LiquidDroplet : MonoBehaviour {
    public float m_TimeOnCeiling = 3.0f;
    public float m_MaxFallingTime = 10.0f;
    public float m_CrashTime = 0.5f;
    public float m_TimeOnGround = 5.0f;

    public Vector3 m_SplashedScale;
    public float m_ColliderSplashedSizeMultiplierY = 2.0f;

    Vector3 m_NormalScale;

    Vector3 m_ColliderSplashedSize;
    Vector3 m_ColliderNormalSize;

    Transform m_Transform;
    float m_Timer;

    Rigidbody m_Rigidbody;

    Vector3 m_PositionBeforeCollision;
    Vector3 m_GroundPosition;

    BoxCollider m_Collider;

    DropletState m_CurrentState;

    Vector3 m_InitialUp;

    void OnEnable() {
        // Components, the normal scale, the collider size and the initial up direction are
        // captured only on the first enable, so later enables restore these original values.
        if (m_Transform == null) {
            m_Transform = transform;
            m_NormalScale = m_Transform.localScale;

            m_Rigidbody = rigidbody;

            m_Collider = GetComponent<BoxCollider>();
            m_ColliderNormalSize = m_Collider.size;
            m_ColliderSplashedSize = m_ColliderNormalSize;
            m_ColliderSplashedSize.y *= m_ColliderSplashedSizeMultiplierY;

            m_InitialUp = m_Transform.up;
        }

        if (m_Transform != null) {
            // Every enable resets the droplet to hang on the ceiling.
            Init();
        }
    }

    void Update() {
        if (m_Timer > 0.0f) {
            m_Timer -= FrameTimeManager.FrameTime;

            if (m_Timer <= 0.0f) {
                switch (m_CurrentState) {
                    case DropletState.e_OnCeiling: StartFall(); break;
                    case DropletState.e_Falling: gameObject.SetActive(false); break;
                    case DropletState.e_Crashing: InitGround(); break;
                    case DropletState.e_OnGround: gameObject.SetActive(false); break;
                }
            }
        }

        switch (m_CurrentState) {
            // Interpolation runs as the timer counts down. With m_TimeOnCeiling 3 and timer 1.5,
            // the factor is 0.5, so the scale sits halfway from splashed to normal.
            case DropletState.e_OnCeiling: m_Transform.localScale = Vector3.Lerp(m_SplashedScale, m_NormalScale, 1.0f - m_Timer / m_TimeOnCeiling); break;
            case DropletState.e_Crashing:
                // Over m_CrashTime, the droplet flattens and slides from where it was hit to the
                // stored ground point.
                m_Transform.localScale = Vector3.Lerp(m_NormalScale, m_SplashedScale, 1.0f - m_Timer / m_CrashTime);
                m_Transform.position = Vector3.Lerp(m_PositionBeforeCollision, m_GroundPosition, 1.0f - m_Timer / m_CrashTime);
                break;
        }
    }

    void OnTriggerEnter(Collider otherCollider) {
        // Only a falling droplet reacts, and it ignores triggers and objects tagged Player or
        // Enemy.
        if (m_CurrentState == DropletState.e_Falling && otherCollider.isTrigger == false && !otherCollider.CompareTag("Player") && !otherCollider.CompareTag("Enemy")) {
            RaycastHit raycastHit;
            // The ray follows the droplet's own down direction for up to 2 units; on a miss it
            // keeps falling until the timer deactivates it.
            if (Physics.Raycast(m_Transform.position, -m_Transform.up, out raycastHit, 2.0f)) {
                CrashOnGround(raycastHit.point, raycastHit.normal);
            }
        }
    }

    void Init() {
        // Kinematic, so it stays still on the ceiling until StartFall hands it to physics.
        m_Rigidbody.isKinematic = true;

        m_Timer = m_TimeOnCeiling;
        m_Transform.localScale = m_SplashedScale;
        m_Collider.size = m_ColliderNormalSize;
        m_CurrentState = DropletState.e_OnCeiling;

        // Undo the tilt CrashOnGround applied, so a reused droplet hangs upright again.
        m_Transform.up = m_InitialUp;
    }

    void StartFall() {
        m_Rigidbody.isKinematic = false;

        m_Transform.localScale = m_NormalScale;
        m_Timer = m_MaxFallingTime;
        m_CurrentState = DropletState.e_Falling;
    }

    void CrashOnGround(Vector3 groundPosition, Vector3 groundNormal) {
        m_PositionBeforeCollision = m_Transform.position;
        // Lift the target above the hit point by the splashed height, using the up direction from
        // before it is realigned below.
        m_GroundPosition = groundPosition + (m_Transform.up * m_SplashedScale.y);
        m_Timer = m_CrashTime;
        m_Rigidbody.isKinematic = true;

        m_CurrentState = DropletState.e_Crashing;
        
        m_Transform.up = groundNormal;
    }

    void InitGround() {
        m_Timer = m_TimeOnGround;
        m_Transform.position = m_GroundPosition;
        m_Transform.localScale = m_SplashedScale;
        // On the ground, the collider height becomes the normal height times
        // m_ColliderSplashedSizeMultiplierY.
        m_Collider.size = m_ColliderSplashedSize;
        m_CurrentState = DropletState.e_OnGround;
    }

    enum DropletState { e_OnCeiling, e_Falling, e_Crashing, e_OnGround, }
}

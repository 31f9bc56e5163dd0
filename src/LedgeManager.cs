/*
 * While the character is airborne, looks each frame for a ledge in front of it that can be
 * grabbed, and records where to hang and where a climb would end. Start picks the left and right
 * colliders from HighestSideColliders and registers a side collision listener. Update clears
 * HasFoundLedge and then casts a series of rays. A downward ray rules out nearby ground, sideways
 * probes run at the grasp height and on either side of it, and further downward rays land on the
 * ledge top to measure its height. SlideHangEnabler on the hit colliders can veto the hang. A
 * ledge that is found sets HasFoundLedge and a TRANSITION state, and the goal positions are stored
 * in the ledge collider's local space.
 */
using UnityEngine;

public class LedgeManager : MonoBehaviour {

    [System.Serializable]
    public class LedgeDetails {
        public bool m_CanLedgeHang = true;
        public float m_LedgeJumpHorizontalVelocity = 4.0f;
        public float m_LedgeJumpVerticalVelocityFactor = 0.5f;
        public bool m_AutoGrab = false;
        public float m_AutoGrabDistance = 0.0f;
        public Vector2 m_EdgeDetectionOffset = new Vector2(0.0f, 0.0f);
        public Vector3 m_HangOffset = new Vector3(0.0f, 0.0f, 0.0f);
        public float m_TransitionTime = 0.0f;
        public float m_ClimbTime = 0.0f;
        public Vector3 m_ClimbOffset = new Vector3(0.0f, 0.0f, 0.0f);
        public float m_ClimbTestTime = 0.0f;
        public float m_GraspPoint = 0.4f;
        public float m_GraspLeeway = 0.1f;
        public float m_LedgeHangColliderOffsetY = 0.2f, m_LedgeHangColliderOffsetZ = 0.4f, m_LedgeHangColliderScaleY = 0.8f;
    }

    public LedgeDetails m_LedgeDetails = null;
    NewRaycastCharacterController m_Controller;
    ControllerStateManager m_StateManager;
    Transform m_Transform;
    /// <summary>
    /// Set to -1 or 1 for the side tested this frame, or 0 when none is tested; it also sets the
    /// sign of m_HangOffset.x.
    /// </summary>
    int m_LedgeDirection = 0;
    RaycastCollider m_LeftCollider;
    RaycastCollider m_RightCollider;

    /// <summary>
    /// Results of a successful detection. The goal and climb-top positions are kept relative to
    /// m_LedgeHangingTransform, so they can be turned back into world space from that collider.
    /// </summary>
    public LedgeHangingState m_LedgeHangState;
    public float m_LedgeHangTimer;
    public Vector3 m_LedgeHangOriginalPosition, m_LedgeHangGoalPosition, m_LedgeClimbingTopOffset;
    public Transform m_LedgeHangingTransform;
    public Vector3 m_LedgeHangingOffset;
    public Vector3 m_LedgeClimbingOffset;
    ColliderObjectsManager m_ColliderObjectsManager;

    void Start () {
        m_Controller = GetComponent<NewRaycastCharacterController>();
        m_Controller.RegisterCollisionListener(SideCollisionUpdated, true);
        m_StateManager = GetComponent<ControllerStateManager>();
        m_Transform = transform;

        // Colliders are sorted by direction, and any collider that is not LEFT is taken as the
        // right one.
        foreach (RaycastCollider collider in m_Controller.HighestSideColliders) {
            if (collider.direction == RC_Direction.LEFT) {
                m_LeftCollider = collider;
            }
            else {
                m_RightCollider = collider;
            }
        }

        m_ColliderObjectsManager = ColliderObjectsManager.Instance;
    }
    
    void Update () {
        // Reset every frame, so HasFoundLedge is true only on frames where a ledge is detected.
        m_StateManager.HasFoundLedge = false;
        m_LedgeDirection = 0;

        if (!m_Controller.ActuallyGrounded && !m_StateManager.IsLedgeHanging && !m_StateManager.IsStunned && !m_StateManager.IsBurning 
            && !m_StateManager.IsFlyingBalloon && m_LedgeDetails.m_CanLedgeHang) {
            float distance = 0.0f;
            
            // With auto-grab, the first side probe reaches further by m_AutoGrabDistance. The
            // later probes always add m_AutoGrabDistance, whatever m_AutoGrab is.
            if (m_LedgeDetails.m_AutoGrab) {
                distance = m_LedgeDetails.m_AutoGrabDistance;
            }

            bool blocked = false;

            // Background within 2 units below the character prevents any grab.
            if (Physics.Raycast(m_Transform.position, -m_Transform.up, 2.0f, m_Controller.BackgroundLayerMask)) {
                blocked = true;
            }

            // The side collider on the current facing side must be touching background.
            if (!blocked &&
                ((m_Controller.CurrentDirection == -1 && m_LeftCollider.IsColliding(m_Controller.BackgroundLayerMask, distance)) || 
                    (m_Controller.CurrentDirection == 1 && m_RightCollider.IsColliding(m_Controller.BackgroundLayerMask, distance)))) {
                RaycastCollider collider = m_Controller.CurrentDirection == -1 ? m_LeftCollider : m_RightCollider;

                // A hit at the edge-detection offset, reaching further out and shifted by its y,
                // blocks the grab.
                if (collider.IsColliding(m_Controller.BackgroundLayerMask, 
                    m_LedgeDetails.m_EdgeDetectionOffset.x + m_LedgeDetails.m_AutoGrabDistance, m_LedgeDetails.m_EdgeDetectionOffset.y)) {
                    blocked = true;
                }

                // The direction is recorded even when the grab is blocked.
                m_LedgeDirection = m_Controller.CurrentDirection;

                if (!blocked) {
                    bool found = false;
                    // Probes at the grasp height first, then at grasp plus leeway, then at grasp
                    // minus leeway, and keeps the first hit.
                    RaycastHit hit = collider.GetCollision(m_Controller.BackgroundLayerMask, m_LedgeDetails.m_EdgeDetectionOffset.x + m_LedgeDetails.m_AutoGrabDistance, 
                        m_LedgeDetails.m_GraspPoint);

                    if (hit.collider == null) {
                        hit = collider.GetCollision(m_Controller.BackgroundLayerMask, m_LedgeDetails.m_EdgeDetectionOffset.x + m_LedgeDetails.m_AutoGrabDistance, 
                            m_LedgeDetails.m_GraspPoint + m_LedgeDetails.m_GraspLeeway);

                        if (hit.collider == null) {
                            hit = collider.GetCollision(m_Controller.BackgroundLayerMask, m_LedgeDetails.m_EdgeDetectionOffset.x + m_LedgeDetails.m_AutoGrabDistance, 
                                m_LedgeDetails.m_GraspPoint - m_LedgeDetails.m_GraspLeeway);
                        }
                    }

                    if (hit.collider != null) {
                        // Spikes and Enemy colliders are never looked up; a collider with no
                        // SlideHangEnabler allows hanging.
                        SlideHangEnabler slideEnabler = !hit.collider.CompareTag("Spikes") && !hit.collider.CompareTag("Enemy") ? 
                            m_ColliderObjectsManager.GetColliderComponent<SlideHangEnabler>(hit.collider) : null;
                        float hangHeight = 0.0f, hitHeight = 0.0f, testHitHeight = 0.0f;
                        RaycastHit topHit = new RaycastHit();

                        if (slideEnabler == null || slideEnabler.ledgeHangEnabled) {
                            // Casts down from just beyond the collider tip, starting at the top of
                            // the grasp band and reaching twice the leeway, so it only finds a
                            // ledge top inside the band. hangHeight comes from
                            // InverseTransformPoint, which includes the character's scale, while
                            // hitHeight comes from InverseTransformDirection, which does not.
                            if (!hit.collider.CompareTag("Spikes") && !hit.collider.CompareTag("Enemy") && Physics.Raycast(m_Transform.position + 
                                m_Transform.rotation * new Vector3((collider.offset.x + collider.distance + m_LedgeDetails.m_AutoGrabDistance) * m_Controller.CurrentDirection, collider.offset.y + 
                                    m_LedgeDetails.m_GraspPoint + m_LedgeDetails.m_GraspLeeway, 0.0f), -m_Transform.up, out topHit, 2.0f * 
                                        m_LedgeDetails.m_GraspLeeway, m_Controller.BackgroundLayerMask)) {
                                hangHeight = m_Transform.InverseTransformPoint(topHit.point).y;
                                hitHeight = m_Transform.InverseTransformDirection(topHit.point - m_Transform.position).y;

                                // A second downward probe, shifted along x by the climb offset
                                // minus the hang offset, measures the surface where a climb would
                                // end. If it misses or hits an Enemy, the ledge height is reused,
                                // so offsetHeight becomes zero.
                                if (Physics.Raycast(m_Transform.position + m_Transform.rotation * new Vector3((collider.offset.x + collider.distance + 
                                    m_LedgeDetails.m_AutoGrabDistance + (m_LedgeDetails.m_ClimbOffset.x - m_LedgeDetails.m_HangOffset.x)) * m_Controller.CurrentDirection, 
                                        collider.offset.y + m_LedgeDetails.m_GraspPoint + m_LedgeDetails.m_GraspLeeway, 0.0f), -m_Transform.up, out topHit, 2.0f * 
                                        m_LedgeDetails.m_GraspLeeway, m_Controller.BackgroundLayerMask)) {
                                    if (!topHit.collider.CompareTag("Enemy")) {
                                        testHitHeight = m_Transform.InverseTransformDirection(topHit.point - m_Transform.position).y;
                                    }
                                    else {
                                        testHitHeight = hitHeight;
                                    }
                                }
                                else {
                                    testHitHeight = hitHeight;
                                }
                            }
                        }

                        // The top surface's own SlideHangEnabler can also veto the hang.
                        SlideHangEnabler testSlideEnabler = topHit.collider != null && !topHit.collider.CompareTag("Spikes") && !topHit.collider.CompareTag("Enemy") ? 
                            m_ColliderObjectsManager.GetColliderComponent<SlideHangEnabler>(topHit.collider) : null;
                        
                        if (testSlideEnabler == null || testSlideEnabler.ledgeHangEnabled) {
                            // The ledge top must lie strictly inside the grasp band. For example,
                            // a collider offset y of 1.0 with grasp 0.4 and leeway 0.1 accepts
                            // heights between 1.3 and 1.5.
                            if (hitHeight < collider.offset.y + m_LedgeDetails.m_GraspPoint + m_LedgeDetails.m_GraspLeeway && hitHeight > collider.offset.y + 
                                m_LedgeDetails.m_GraspPoint - m_LedgeDetails.m_GraspLeeway) {
                                found = true;
                            }
                        }
                        
                        if (found) {
                            m_StateManager.HasFoundLedge = true;
                            m_LedgeHangState = LedgeHangingState.TRANSITION;
                            m_LedgeHangTimer = 0.0f;

                            m_LedgeHangOriginalPosition = m_Transform.position;
                            // The goal keeps the side hit's local x and takes the ledge-top height
                            // as its y.
                            Vector3 point = m_Transform.InverseTransformPoint(hit.point);
                            Vector3 height = m_Transform.TransformPoint(new Vector3(point.x, hangHeight, 0.0f));
                            // The stored setting is rewritten so the x offset points away from the
                            // ledge: negative when facing right (direction 1) and positive when
                            // facing left.
                            m_LedgeDetails.m_HangOffset.x = -Mathf.Abs(m_LedgeDetails.m_HangOffset.x) * m_LedgeDirection;
                            m_LedgeHangGoalPosition = height + m_Transform.rotation * m_LedgeDetails.m_HangOffset;

                            float offsetHeight = testHitHeight - hitHeight;
                            m_LedgeClimbingTopOffset = m_LedgeHangGoalPosition;
                            
                            // A higher climb surface lifts the climb target against gravity by the
                            // height difference, while a lower one leaves it at the hang goal.
                            if (offsetHeight > 0.0f) {
                                m_LedgeClimbingTopOffset -= m_Controller.GravityDirection * offsetHeight;
                            }

                            m_LedgeHangingTransform = hit.collider.transform;
                            // Both positions are converted into the ledge collider's local space.
                            m_LedgeHangingOffset = m_LedgeHangingTransform.InverseTransformPoint(m_LedgeHangGoalPosition);
                            m_LedgeClimbingTopOffset = m_LedgeHangingTransform.InverseTransformPoint(m_LedgeClimbingTopOffset);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Registered as a side collision listener; while the character is ledge hanging, it sets
    /// PassThroughSides on the controller after each side collision update.
    /// </summary>
    void SideCollisionUpdated() {
        if (m_StateManager.IsLedgeHanging) {
            m_Controller.PassThroughSides = true;
        }
    }
}

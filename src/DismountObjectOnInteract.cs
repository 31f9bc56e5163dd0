/*
 * Takes a mounted object back off behind a fade to black. When the player starts or stops
 * interacting, as m_OnStartInteract selects, the camera fades out and the controller is released
 * from its mounted state. The actual reparenting waits for the e_DeathScreenBlack event. Then the
 * object is placed under m_NewParent at m_TargetPosition and m_TargetEulerAngles, cross-faded to
 * its idle animation, and the camera fades back in.
 */
using System;

public class DismountObjectOnInteract : InteractiveObjectListener
{
    public bool m_OnStartInteract;
    public UnityEngine.Transform m_ObjectToDismount;
    public UnityEngine.Transform m_NewParent;
    public UnityEngine.Vector3 m_TargetPosition;
    public UnityEngine.Vector3 m_TargetEulerAngles;
    public string m_IdleAnimation;

    UnityEngine.Transform m_Transform;
    UnityEngine.Animation m_Animation;
    bool m_IsDismounting;
    UnityEngine.Transform m_InitialParent;
    CameraDeathFade m_CameraFade;

    protected override void StartVirtual()
    {
        m_Transform = transform;
        m_Animation = m_ObjectToDismount.GetComponent<UnityEngine.Animation>();
        m_CameraFade = UnityEngine.Object.FindObjectOfType<CameraDeathFade>();

        EventManager.Instance.RegisterListener(GameEventType.e_DeathScreenBlack, DeathScreenBlackEvent);

        // With no new parent assigned, the object is returned under this listener's own transform.
        if (m_NewParent == null)
        {
            m_NewParent = m_Transform;
        }

        // Recorded at start so StartDismounting can tell whether the object has since been moved
        // under some other parent.
        m_InitialParent = m_ObjectToDismount.parent;
    }

    protected override void OnPlayerInteractedVirtual(UnityEngine.MonoBehaviour controller)
    {
        if (m_OnStartInteract)
        {
            StartDismounting(controller);
        }
    }

    protected override void OnPlayerStoppedInteractingVirtual(UnityEngine.MonoBehaviour controller)
    {
        if (!m_OnStartInteract)
        {
            StartDismounting(controller);
        }
    }

    void StartDismounting(UnityEngine.MonoBehaviour controller)
    {
        // Dismounting starts only when the object sits under a third parent, that is, it has been
        // mounted somewhere. If it is still under its initial parent or already under the new one,
        // nothing happens.
        if (m_ObjectToDismount.parent != m_NewParent && m_ObjectToDismount.parent != m_InitialParent)
        {
            m_IsDismounting = true;

            m_CameraFade.FadeTo(1f);

            // Old-style controllers are released by letting them sleep again. New controllers have
            // Mounted cleared, and only if a ControllerStateManager is cached.
            if (controller is RaycastCharacterController)
            {
                ((RaycastCharacterController)controller).AllowedToSleep = true;
            }
            else
            {
                ControllerStateManager stateManager = ((NewRaycastCharacterController)controller).ComponentCache.RetrieveComponent<ControllerStateManager>();
                if (stateManager != null)
                {
                    stateManager.Mounted = false;
                }
            }
        }
    }

    void DeathScreenBlackEvent(GameEventData data)
    {
        // The flag limits this handler to the blackout that StartDismounting asked for. Other
        // fades that raise the same event are ignored.
        if (m_IsDismounting)
        {
            m_IsDismounting = false;

            m_ObjectToDismount.parent = m_NewParent;
            m_ObjectToDismount.localPosition = m_TargetPosition;
            m_ObjectToDismount.localEulerAngles = m_TargetEulerAngles;
            m_Animation.CrossFade(m_IdleAnimation);

            m_CameraFade.FadeTo(0f);
        }
    }
}

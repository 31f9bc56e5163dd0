/*
 * Mounts this object onto m_ObjectToMount behind a fade to black, at most once. On interaction
 * start or stop, as m_OnStartInteract selects, it fades the camera out and marks the controller as
 * mounted. When the e_DeathScreenBlack event arrives, it parents itself to the target with zero
 * local offset and rotation, cross-fades to the mount animation and fades back in. It also
 * deactivates the interactive object's game object.
 */
using System;

using UnityEngine;

public class MountObjectOnInteract : InteractiveObjectListener
{
    public bool m_OnStartInteract;
    public Transform m_ObjectToMount;
    public string m_MountAnimation;

    Transform m_Transform;
    Animation m_Animation;
    bool m_IsMounting;
    bool m_HasMounted;
    CameraDeathFade m_CameraFade;

    protected override void StartVirtual()
    {
        m_Transform = transform;
        m_Animation = GetComponent<Animation>();
        m_CameraFade = UnityEngine.Object.FindObjectOfType<CameraDeathFade>();

        EventManager.Instance.RegisterListener(GameEventType.e_DeathScreenBlack, DeathScreenBlackEvent);
    }

    protected override void OnPlayerInteractedVirtual(MonoBehaviour controller)
    {
        if (m_OnStartInteract)
        {
            StartMounting(controller);
        }
    }

    protected override void OnPlayerStoppedInteractingVirtual(MonoBehaviour controller)
    {
        if (!m_OnStartInteract)
        {
            StartMounting(controller);
        }
    }

    void StartMounting(MonoBehaviour controller)
    {
        // Nothing in this class clears m_HasMounted, so mounting can start only once per instance.
        if (!m_HasMounted)
        {
            m_HasMounted = true;
            m_IsMounting = true;

            m_CameraFade.FadeTo(1f);

            // Old controllers are kept awake. New controllers have Mounted set, and only if a
            // ControllerStateManager is cached.
            if (controller is RaycastCharacterController)
            {
                ((RaycastCharacterController)controller).AllowedToSleep = false;
            }
            else
            {
                ControllerStateManager stateManager = ((NewRaycastCharacterController)controller).ComponentCache.RetrieveComponent<ControllerStateManager>();
                if (stateManager != null)
                {
                    stateManager.Mounted = true;
                }
            }
        }
    }

    void DeathScreenBlackEvent(GameEventData data)
    {
        // Blackouts that this object did not request are ignored.
        if (m_IsMounting)
        {
            m_Transform.parent = m_ObjectToMount;
            m_Transform.localPosition = Vector3.zero;
            m_Transform.localRotation = Quaternion.identity;
            m_Animation.CrossFade(m_MountAnimation);

            m_CameraFade.FadeTo(0f);

            m_InteractiveObject.gameObject.SetActive(false);
            m_IsMounting = false;
        }
    }
}

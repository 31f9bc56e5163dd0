/*
 * Reports whether any collider on LayerMaskToDetect lies within Radius of the object's position
 * shifted by Offset, ignoring colliders that the owning controller counts as its children. Each
 * read of ObjectInside runs a fresh Physics.OverlapSphere. Init must run before the first read,
 * because it caches the transform and the parent controller.
 */
using UnityEngine;

public class RaycastColliderActivationTrigger : MonoBehaviour
{
    public int LayerMaskToDetect
    {
        get;
        set;
    }

    public bool ObjectInside
    {
        get
        {
            return DetectColliders();
        }
    }

    public Vector3 Offset
    {
        get;
        set;
    }

    public float Radius
    {
        get;
        set;
    }

    private Transform m_Transform;

    private string m_Tag;

    NewRaycastCharacterController m_Controller;

    public void Init()
    {
        m_Transform = transform;
        m_Tag = tag;
        m_Controller = GetComponentInParent<NewRaycastCharacterController>();
    }

    bool DetectColliders()
    {
        Collider[] colliders = Physics.OverlapSphere(m_Transform.position + Offset, Radius, LayerMaskToDetect);

        bool colliderInside = false;

        foreach (Collider collider in colliders)
        {
            // The loop keeps scanning after a match, but the result only depends on whether at
            // least one foreign collider was found.
            if (!colliderInside && !m_Controller.CheckIfColliderIsChild(collider))
            {
                colliderInside = true;
            }
        }

        return colliderInside;
    }
}

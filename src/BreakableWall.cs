using UnityEngine;

public class BreakableWall : MonoBehaviour
{
    public GameObject m_Wall;
    public GameObject m_Fragments;

    bool m_WallBroken;

    public bool m_BreakableByCollision = true;
    public bool m_BreakableByExplosion = true;

    private Vector3 m_FragmentsLocalPosition; // The position of the fragments relative to the wall
    private bool m_InitDone; // State to check if object is initialized, need this to manually spawn this when the object might be disabled
    private Collider[] m_Colliders; // Wall's colliders
    private LifeTime m_LifeTime;

    public bool IsBroken { get { return m_WallBroken; } }

    private void OnEnable()
    {
        // Init relies on the fragment position and colliders cached in Awake, so it only runs once
        // those exist.
        if (m_InitDone)
        {
            Init();
        }
    }

    void Awake()
    {
        m_FragmentsLocalPosition = m_Fragments.transform.localPosition;
        foreach (Transform child in m_Fragments.transform)
        {
            child.tag = "NotGround"; // So that enemies can't walk on this as if this is ground
        }
        m_Colliders = GetComponents<Collider>();
        m_InitDone = true;
        m_LifeTime = GetComponent<LifeTime>();
        Init();
    }

    void Init()
    {
        m_WallBroken = false;
        // Put the fragments back where they started, since they may have been moved after the wall
        // broke.
        m_Fragments.transform.localPosition = m_FragmentsLocalPosition;
        m_Fragments.SetActive(false);
        m_Wall.SetActive(true);
        EnableColliders(true);
        m_LifeTime.enabled = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            // Both kinds of breaking need a Player-tagged object; the layer decides whether it
            // counts as an explosion or a collision.
            if((m_BreakableByExplosion && other.gameObject.layer == LayerMask.NameToLayer("Explosion")) 
                || (m_BreakableByCollision && other.gameObject.layer == LayerMask.NameToLayer("Default")))
            {
                BreakWall();
            }
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if ((m_BreakableByExplosion && other.gameObject.layer == LayerMask.NameToLayer("Explosion"))
                || (m_BreakableByCollision && other.gameObject.layer == LayerMask.NameToLayer("Default")))
            {
                BreakWall();
            }
        }
    }

    /// <summary>
    /// Disables the wall model, swaps it for fragments and disables the colliders
    /// </summary>
    void WallBreak()
    {
        // Further hits on a broken wall change nothing.
        if(!m_WallBroken)
        {
            m_Fragments.SetActive(true);
            m_Wall.SetActive(false);
            // With the colliders off, the wall gets no more trigger or collision events until Init
            // turns them back on.
            EnableColliders(false);
            m_WallBroken = true;
            m_LifeTime.enabled = true;
        }
       
    }

    public void BreakWall()
    {
        WallBreak();
    }

    void EnableColliders(bool colliderEnabled)
    {
        foreach (Collider coll in m_Colliders)
        {
            coll.enabled = colliderEnabled;
        }
    }
}

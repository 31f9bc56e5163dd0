using UnityEngine;

#region KGF_3DPLAT_DLL_MODIF
/// <summary>
/// Used to cache components at the start. Use <see cref="ComponentCacheHandler"/> to retrieve the cached
/// components.
/// </summary>
public class ComponentCache : MonoBehaviour
{
    /// <summary>
    /// The cached components.
    /// </summary>
    private MonoBehaviour[] m_CachedComponents;

    /// <summary>
    /// True if init has been done.
    /// </summary>
    private bool m_InitDone;

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Performs the init.
    /// </summary>
    private void Init()
    {
        // Init is guarded, so either Start or the first RetrieveComponent call fills the cache.
        if (m_InitDone)
        {
            return;
        }
        // This captures only the components present at that moment. Components added later are not
        // found.
        m_CachedComponents = GetComponents<MonoBehaviour>();
        m_InitDone = true;
    }

    /// <summary>
    /// Retrieves this instance's component of type T.
    /// </summary>
    public T RetrieveComponent<T>() where T : MonoBehaviour
    {
        Init();
        if (m_CachedComponents != null)
        {
            foreach (var comp in m_CachedComponents)
            {
                // The comp != null check skips components destroyed since caching.
                if (comp != null && comp is T)
                {
                    // The first match in component order is returned.
                    return (T) comp;
                }
            }
        }
        return null;
    }
}
#endregion KGF_3DPLAT_DLL_MODIF

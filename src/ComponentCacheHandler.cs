using UnityEngine;

#region KGF_3DPLAT_DLL_MODIF
/// <summary>
/// Handler for <see cref="ComponentCache"/>. Should be attached to objects in need
/// of component caching.
/// </summary>
public class ComponentCacheHandler : MonoBehaviour
{
    /// <summary>
    /// Reference to our component cache.
    /// </summary>
    private ComponentCache m_ComponentCache;

    /// <summary>
    /// Gets the component cache.
    /// </summary>
    /// <value>The component cache.</value>
    public ComponentCache ComponentCache
    {
        get
        {
            // Unity's == operator treats a destroyed cache as null, so it is looked up again.
            if (m_ComponentCache == null)
            {
                m_ComponentCache = GetComponent<ComponentCache>();
                if (m_ComponentCache == null)
                {
                    // A ComponentCache is created when missing, so this getter never returns null.
                    m_ComponentCache = gameObject.AddComponent<ComponentCache>();
                }
            }
            return m_ComponentCache;
        }
    }
}
#endregion KGF_3DPLAT_DLL_MODIF

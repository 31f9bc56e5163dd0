/*
 * Takes an instance of a prefab from the shared ObjectPool at this object's position each time a
 * collision begins.
 */
using UnityEngine;

public class InstantiateOnCollision : MonoBehaviour
{
   #region Member Variables
   public GameObject m_PrefabToInstantiate;

   ObjectPool m_ObjectPool;
   Transform m_Transform;
   #endregion

   #region Start and Update Functions
   void Start()
   {
      // ObjectPool sets its instance in its own Start, so this needs that Start to have run first.
      // Three instances are prepared ahead.
      m_ObjectPool = ObjectPool.Instance;
      m_ObjectPool.RegisterPrefab( m_PrefabToInstantiate, 3 );
      m_Transform = transform;
   }
   #endregion

   #region Collision Events
   void OnCollisionEnter( Collision collisionInfo )
   {
      m_ObjectPool.Instantiate( m_PrefabToInstantiate, m_Transform.position, Quaternion.identity );
   }
   #endregion
}

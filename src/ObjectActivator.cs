/*
 * Turns this object's children on while the player is inside and off otherwise. SetPlayerInside
 * records that state from outside, and each Update applies it when it differs from what was last
 * applied. The object registers itself with ColliderObjectsManager under its collider so callers
 * holding that collider can find it.
 */
using UnityEngine;

public class ObjectActivator : MonoBehaviour
{
   GameObject[] m_ObjectsToManage;
   bool m_PlayerInside;
   bool m_ObjectsActive;

   ColliderObjectsManager m_ColliderObjectsManager;

   bool m_FirstUpdateDone;

   ColliderObjectsManager ColliderObjectsManager
   {
      get
      {
         // Fetches the manager lazily when the cached reference is missing.
         if ( m_ColliderObjectsManager == null )
         {
            m_ColliderObjectsManager = ColliderObjectsManager.Instance;
         }
         return m_ColliderObjectsManager;
      }
   }

   void Start()
   {
      m_ColliderObjectsManager = ColliderObjectsManager.Instance;

      m_ObjectsToManage = new GameObject[transform.childCount];
      int childIndex = 0;
      foreach ( Transform child in transform )
      {
         if ( child != transform )
         {
            m_ObjectsToManage[childIndex] = child.gameObject;
            childIndex++;
         }
      }

      gameObject.layer = LayerMask.NameToLayer( "PrefabInstantiator" );

      m_ColliderObjectsManager.RegisterComponent( collider, this );
   }

   void Update()
   {
      // On the first frame all children are switched off, whatever their scene state.
      if ( !m_FirstUpdateDone )
      {
         m_FirstUpdateDone = true;
         ActivateObjects( false );
      }

      if ( m_PlayerInside != m_ObjectsActive )
      {
         ActivateObjects( m_PlayerInside );
      }
   }

   void ActivateObjects( bool activated )
   {
      m_ObjectsActive = activated;

      foreach ( GameObject gameObject in m_ObjectsToManage )
      {
         gameObject.SetActive( activated );
      }
   }

   public void SetPlayerInside( bool isPlayerInside )
   {
      m_PlayerInside = isPlayerInside;
   }
}

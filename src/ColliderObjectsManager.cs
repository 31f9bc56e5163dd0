/*
 * Keeps a scene-wide lookup from a collider's GameObject to the components registered for it, so
 * code holding only a collider can reach the script behind it. The single instance is published in
 * Awake. Lookups return the first registered component of the requested type.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColliderObjectsManager : MonoBehaviour
{
   static ColliderObjectsManager s_Instance = null;
   public static ColliderObjectsManager Instance
   {
      get { return s_Instance; }
   }

   Dictionary<GameObject, List<Component>> m_ColliderComponents;

   void Awake()
   {
      // Awake runs before any Start, so components that register in their Start find the instance
      // already set.
      s_Instance = this;

      m_ColliderComponents = new Dictionary<GameObject, List<Component>>();
   }

   public void RegisterComponent( Collider objectCollider, Component component )
   {
      // A null collider is ignored. Registering the same component twice stores it twice, which
      // lookups tolerate because they stop at the first match.
      if ( objectCollider != null )
      {
         if ( !m_ColliderComponents.ContainsKey( objectCollider.gameObject ) )
         {
            m_ColliderComponents.Add( objectCollider.gameObject, new List<Component>() );
         }
         m_ColliderComponents[objectCollider.gameObject].Add( component );
      }
   }

   public T GetColliderComponent<T>( Collider objectCollider ) where T : Component
   {
      return GetColliderComponent<T>( objectCollider.gameObject );
   }

   public T GetColliderComponent<T>( GameObject colliderObject ) where T : Component
   {
      T component = null;

      if ( colliderObject != null && m_ColliderComponents.ContainsKey( colliderObject ) )
      {
         List<Component> componentList = m_ColliderComponents[colliderObject];
         for ( int i = 0; i < componentList.Count; i++ )
         {
            // 'is T' also matches subclasses of T, so the first registered component assignable to
            // T wins. Null is returned when nothing matches or the object was never registered.
            if ( componentList[i] is T )
            {
               component = (T)componentList[i];
               break;
            }
         }
      }
      
      return component;
   }
}

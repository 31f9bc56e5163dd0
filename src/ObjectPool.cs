/*
 * Reuses GameObject instances per prefab. An inactive instance counts as free: Instantiate
 * reactivates the first free one or creates a new one, and callers return an instance by
 * deactivating it. RegisterPrefab creates instances ahead of time, far off-screen under the pool's
 * transform. Instances made before the first Update stay active until that Update switches off the
 * ones still under the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour
{
   static ObjectPool s_Instance = null;
   public static ObjectPool Instance
   {
      get { return s_Instance; }
   }

   Dictionary<GameObject, List<GameObject>> m_ObjectPool;
   /// <summary>
   /// m_CurrentLine and m_CurrentColumn give each pre-made instance its own grid cell, with
   /// m_NumberOfColumns columns per line.
   /// </summary>
   int m_CurrentLine = 0;
   int m_CurrentColumn = 0;
   bool m_FirstUpdate = true;
   int m_NumberOfColumns = 1000000;

   void Start()
   {
      s_Instance = this;
      m_ObjectPool = new Dictionary<GameObject, List<GameObject>>();
   }

   void Update()
   {
      if ( m_FirstUpdate )
      {
         m_FirstUpdate = false;
         foreach ( List<GameObject> objectList in m_ObjectPool.Values )
         {
            for ( int i = 0; i < objectList.Count; i++ )
            {
               // Only instances still parented to the pool are switched off, so objects already
               // handed out and moved elsewhere keep running.
               if ( objectList[i].transform.parent == transform )
               {
                  objectList[i].SetActive( false );
               }
            }
         }
      }
   }

   /***********/
   /* PREFABS */
   /***********/
   public void RegisterPrefab( GameObject prefab, int numberOfPrefabsToPrepare )
   {
      if ( prefab != null )
      {
         Vector3 position = Vector3.zero;
         GameObject newInstance;
         if ( !m_ObjectPool.ContainsKey( prefab ) )
         {
            List<GameObject> objectList = new List<GameObject>( numberOfPrefabsToPrepare );
            m_ObjectPool.Add( prefab, objectList );
            for ( int i = 0; i < numberOfPrefabsToPrepare; i++ )
            {
               position = Vector3.left * ( 1000000000 + m_CurrentColumn ) + Vector3.down * m_CurrentLine;
               newInstance = (GameObject)Object.Instantiate( prefab, position, Quaternion.identity );
               newInstance.transform.parent = transform;
               // Before the first Update the instance is left active; that Update switches it off.
               if ( !m_FirstUpdate ) newInstance.SetActive( false );
               objectList.Add( newInstance );
               m_CurrentColumn++;
               if ( m_CurrentColumn >= m_NumberOfColumns )
               {
                  m_CurrentLine++;
                  m_CurrentColumn = 0;
               }
            }
         }
         else if ( m_ObjectPool[prefab].Count < numberOfPrefabsToPrepare )
         {
            // An existing list grows only when it holds fewer instances than requested.
            for ( int i = 0; i < numberOfPrefabsToPrepare - m_ObjectPool[prefab].Count + 1; i++ )
            {
               position = Vector3.left * ( 1000000000 + m_CurrentColumn ) + Vector3.down * m_CurrentLine;
               newInstance = (GameObject)Object.Instantiate( prefab, position, Quaternion.identity );
               newInstance.transform.parent = transform;
               if ( !m_FirstUpdate ) newInstance.SetActive( false );
               m_ObjectPool[prefab].Add( newInstance );
               m_CurrentColumn++;
               if ( m_CurrentColumn >= m_NumberOfColumns )
               {
                  m_CurrentLine++;
                  m_CurrentColumn = 0;
               }
            }
         }
      }
   }

   public void RegisterPrefab( Transform prefab, int numberOfPrefabsToPrepare )
   {
      if ( prefab != null )
      {
         RegisterPrefab( prefab.gameObject, numberOfPrefabsToPrepare );
      }
   }

   /*****************************/
   /* INSTANTIATION / POOLING */
   /*****************************/
   public GameObject Instantiate( GameObject prefab, Vector3 position, Quaternion rotation )
   {
      GameObject instancedObject = null;
      if ( m_ObjectPool.ContainsKey( prefab ) )
      {
         List<GameObject> gameObjectList = m_ObjectPool[prefab];
         for ( int i = 0; i < gameObjectList.Count; i++ )
         {
            GameObject gameObject = gameObjectList[i];

            if ( !gameObject.activeSelf )
            {
               instancedObject = gameObject;
               gameObject.transform.position = position;
               gameObject.transform.rotation = rotation;
               gameObject.SetActive( true );

               break;
            }
         }
      }
      else
      {
         // A prefab never registered gets an empty list here, so the object created below is
         // tracked and reused later.
         m_ObjectPool.Add( prefab, new List<GameObject>() );
      }

      if ( instancedObject == null )
      {
         instancedObject = (GameObject)Object.Instantiate( prefab, position, rotation );
         // Before the first Update a new object is not parented to the pool, so the first-Update
         // sweep cannot switch off an object just handed out.
         if ( !m_FirstUpdate ) instancedObject.transform.parent = transform;
         m_ObjectPool[prefab].Add( instancedObject );
      }

      return instancedObject;
   }
      
   public Transform Instantiate( Transform prefab, Vector3 position, Quaternion rotation )
   {
      return Instantiate( prefab.gameObject, position, rotation ).transform;
   }
}

/*
 * Spawns pooled instances of a prefab as children of this object, plays this object's iTweenEvents
 * on each new one, and returns them to the pool on DeInstantiate. Children present at Start are
 * not counted. Later children are spawned instances, limited by m_MaxNumberOfInstances, where -1
 * means no limit. Spawning runs through a countdown armed by Instantiate or
 * StartInstantiationTimer. A two-stage alive flag is committed by SaveTempAlive and reverted by
 * CancelTempAlive; it can stop Instantiate.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
   /// <summary>
   /// m_GameObjectAlive is the committed value; m_TempGameObjectAlive is the working value that
   /// Instantiate checks.
   /// </summary>
   private bool m_GameObjectAlive;
   private bool m_TempGameObjectAlive;

   private bool m_Instantiated;
   private float m_Timer;
   private int m_InitialChildCount;
   private bool m_HasLifeTime;
   private iTweenEvent[] m_TweenEvents;
   private Transform m_Transform;

   public GameObject m_PrefabToInstantiate;
   public float m_InstancingInterval;
   public float m_Delay;
   public int m_MaxNumberOfInstances = 1;

   // Use this for initialization
   void Start()
   {
      // The events are stopped and disabled here and only played from InstantiateNewObject,
      // targeted at each new instance.
      m_TweenEvents = GetComponents<iTweenEvent>();
      foreach ( iTweenEvent currentTween in m_TweenEvents )
      {
         currentTween.Stop();
         currentTween.playAutomatically = false;
         currentTween.enabled = false;
      }
      // The tag lets InstantiateNewObject recognise an instance still parented under another spawn
      // point.
      tag = "SpawnPoint";
      m_GameObjectAlive = true;
      m_TempGameObjectAlive = true;
      m_Transform = transform;
      m_InitialChildCount = m_Transform.childCount;
      if ( m_PrefabToInstantiate.GetComponent<LifeTime>() )
      {
         m_HasLifeTime = true;
      }
   }

   // Update is called once per frame
   void Update()
   {
      if ( m_Delay == 0.0f && m_InstancingInterval == 0.0f )
      {
         // With no delay and no interval the timer never becomes positive, so the component stops
         // updating.
         enabled = false;
      }
      if ( m_Timer > 0.0f )
      {
         m_Timer -= FrameTimeManager.FrameTime;
         if ( m_Timer <= 0.0f )
         {
            // Example: 2 initial children, 4 now and a maximum of 3 give 2 spawned, below 3, so
            // one more spawns. At the limit the timer is not rearmed.
            if ( m_MaxNumberOfInstances == -1 || m_Transform.childCount - m_InitialChildCount < m_MaxNumberOfInstances )
            {
               InstantiateNewObject();
               m_Timer = m_InstancingInterval;
            }
         }
      }
   }

   public void RegisterCoin()
   {
      if ( m_PrefabToInstantiate != null )
      {
         // The instance is taken only so its Collectable can register, then deactivated, which
         // frees it in the pool.
         GameObject instance = ObjectPool.Instance.Instantiate( m_PrefabToInstantiate, Vector3.left * 1000000, Quaternion.identity );
         Collectable collectable = instance.GetComponentInChildren<Collectable>();
         if ( collectable != null )
         {
            collectable.RegisterCoinInProgression();
         }
         instance.SetActive( false );
      }
   }

   public void Instantiate()
   {
      if ( m_TempGameObjectAlive && m_PrefabToInstantiate != null )
      {
         // A delay defers the spawn to Update through the timer. With no delay the object spawns
         // now and the timer is set for the next one.
         if ( m_Delay == 0.0f )
         {
            // If our max number of instances is 1 and we already have an instance,
            // check to see if it's disactivated and reactivate instead of instantiating
            if ( m_MaxNumberOfInstances == 1 && m_Transform.childCount != m_InitialChildCount )
            {
               // The first spawned child sits at index m_InitialChildCount; an active one is left
               // as it is.
               if ( !m_Transform.GetChild( m_InitialChildCount ).gameObject.activeSelf )
               {
                  m_Transform.GetChild( m_InitialChildCount ).gameObject.SetActive( true );
               }
            }
            else
            {
               InstantiateNewObject();
            }
            m_Timer = m_InstancingInterval;
         }
         else
         {
            m_Timer = m_Delay;
         }
         m_Instantiated = true;
      }
   }

   public void SpawnNewObject()
   {
      if ( m_MaxNumberOfInstances == -1 || m_Transform.childCount - m_InitialChildCount < m_MaxNumberOfInstances )
      {
         InstantiateNewObject();
         m_Timer = m_InstancingInterval;
      }
   }

   public void StartInstantiationTimer()
   {
      if ( m_Delay != 0.0f )
      {
         m_Timer = m_Delay;
      }
      else
      {
         m_Timer = m_InstancingInterval;
         if ( m_Timer == 0.0f )
         {
            SpawnNewObject();
         }
      }
   }

   public void StopInstantiationTimer()
   {
      m_Timer = 0.0f;
   }

   private void InstantiateNewObject()
   {
      GameObject instancedObject = null;
      instancedObject = ObjectPool.Instance.Instantiate( m_PrefabToInstantiate, m_Transform.position, m_Transform.rotation );
      Transform instanceTransform = instancedObject.transform;
      // A pooled instance can still be a child of another spawn point, whose tweens on it are
      // stopped before it is taken over.
      if ( instanceTransform.parent != null && instanceTransform.parent.CompareTag( "SpawnPoint" ) )
      {
         SpawnPoint spawnPoint = instanceTransform.parent.GetComponent<SpawnPoint>();
         if ( spawnPoint != null )
         {
            spawnPoint.StopITweensOnObject( instancedObject );
         }
      }
      instanceTransform.parent = m_Transform;
      instanceTransform.localScale = Vector3.one;
      // Each event is retargeted, then played, so it drives only the newest instance.
      foreach ( iTweenEvent currentTweenEvent in m_TweenEvents )
      {
         currentTweenEvent.m_Target = instancedObject;
         currentTweenEvent.Play();
      }
   }

   public void DeInstantiate()
   {
      // Checked before the children are removed, because the check inspects them.
      CheckIfAlive();
      if ( m_Transform.childCount > m_InitialChildCount )
      {
         StopITweens();
         // Reparenting removes the child, so the next one moves into index m_InitialChildCount and
         // the loop ends when none remain.
         while ( m_Transform.childCount > m_InitialChildCount )
         {
            GameObject objectToPool;
            Transform childToDeparent = m_Transform.GetChild( m_InitialChildCount );
            objectToPool = childToDeparent.gameObject;
            if ( objectToPool.activeSelf )
            {
               objectToPool.SetActive( false );
            }
            objectToPool.transform.parent = ObjectPool.Instance.transform;
         }
      }
      m_Timer = 0.0f;
      m_Instantiated = false;
   }

   public void StopITweens()
   {
      Transform childObject;

      for ( int i = m_InitialChildCount; i < m_Transform.childCount; i++ )
      {
         childObject = m_Transform.GetChild( i );
         StopITweensOnObject( childObject.gameObject );
      }
   }

   public void StopITweensOnObject( GameObject objectToStop )
   {
      foreach ( iTweenEvent tweenEvent in m_TweenEvents )
      {
         tweenEvent.m_Target = objectToStop;
         tweenEvent.Stop();
      }
   }

   public void CancelTempAlive()
   {
      m_TempGameObjectAlive = m_GameObjectAlive;
   }

   public void SaveTempAlive()
   {
      // Only a spawn point that has spawned checks its instance before the working flag is
      // committed.
      if ( m_Instantiated )
      {
         CheckIfAlive();
      }
      m_GameObjectAlive = m_TempGameObjectAlive;
   }

   private void CheckIfAlive()
   {
      // Applies only to a single-instance spawn point with no repeat. No spawned child, or any
      // inactive or Dying one, clears the working flag; nothing here sets it back to true.
      if ( m_InstancingInterval <= 0 && m_MaxNumberOfInstances == 1 )
      {
         bool gameObjectToAddIsAlive = false;
         if ( m_Transform.childCount == m_InitialChildCount )
         {
            gameObjectToAddIsAlive = true;
         }
         else
         {
            GameObject trueObject;
            Transform childTransform;
            for ( int i = m_InitialChildCount; i < m_Transform.childCount; i++ )
            {
               childTransform = m_Transform.GetChild( i );
               trueObject = childTransform.gameObject;
               if ( !trueObject.activeSelf || ( m_HasLifeTime && trueObject.GetComponent<LifeTime>().Dying ) )
               {
                  gameObjectToAddIsAlive = true;
               }
            }
         }
         if ( gameObjectToAddIsAlive )
         {
            m_TempGameObjectAlive = false;
         }
      }
   }
}

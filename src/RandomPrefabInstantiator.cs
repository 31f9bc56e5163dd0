/*
 * Spawns objects at a randomly chosen child SpawnPoint. StartInstantiation spawns one at once and
 * arms a timer, Update spawns another each time the timer runs out, and StopInstantiation halts
 * this by zeroing the timer, since Update only counts down a positive one.
 */
using UnityEngine;

public class RandomPrefabInstantiator : MonoBehaviour {

   public float m_TimeBetweenInstances = 1.0f;

   float m_Timer;
   SpawnPoint[] m_SpawnPoints;

   void Start()
   {
      m_SpawnPoints = GetComponentsInChildren<SpawnPoint>();
   }

   void Update()
   {
      if ( m_Timer > 0.0f )
      {
         m_Timer -= FrameTimeManager.FrameTime;
         if ( m_Timer <= 0.0f )
         {
            InstanciateNewObject();
            m_Timer = m_TimeBetweenInstances;
         }
      }
   }

   void InstanciateNewObject()
   {
      // The integer overload excludes the upper bound, giving an index from 0 to Length - 1.
      int randomIndex = Random.Range( 0, m_SpawnPoints.Length );
      m_SpawnPoints[randomIndex].SpawnNewObject();
   }

   public void StartInstantiation()
   {
      InstanciateNewObject();
      m_Timer = m_TimeBetweenInstances;
   }

   public void StopInstantiation()
   {
      m_Timer = 0.0f;
   }
}

using UnityEngine;

/// <summary>
/// Spawns the prefabs of its child SpawnPoints while the player is inside its trigger, and sends
/// them back to the pool once the player has left. PrefabInstantiatorManager on the player reports
/// entering and leaving through SetPlayerInside; the change is applied in the next Update, not in
/// the setter.
/// </summary>
public class PrefabInstantiator : MonoBehaviour
{
   SpawnPoint[] m_SpawnPoints;
   bool m_PlayerInside;

   // Cleared by a switch that controls instantiation; the area then spawns nothing new.
   bool m_MustSpawnPrefabs = true;

   // True from the spawn on entry until spawning stops.
   bool m_Spawning;

   // True from the spawn on entry until everything spawned has gone back to the pool.
   bool m_PrefabsSpawned;

   void Awake()
   {
      // Gathered here because a switch's Start may already stop the instantiation before this
      // Start has run.
      m_SpawnPoints = GetComponentsInChildren<SpawnPoint>();
   }

   void Start()
   {
      gameObject.layer = LayerMask.NameToLayer( LayerConstants.PREFAB_INSTANTIATOR );

      // Registered by collider so PrefabInstantiatorManager, which only has the collider, can find
      // this component through ColliderObjectsManager.
      ColliderObjectsManager.Instance.RegisterComponent( collider, this );

      EventManager.Instance.RegisterListener( GameEventType.e_CheckpointReached, ReceiveCheckpointEvent );
      EventManager.Instance.RegisterListener( GameEventType.e_PlayerRespawn, ReceiveRespawnEvent );

      // Coins inside the prefabs count towards the level total from the start, before anything is
      // spawned.
      foreach ( SpawnPoint spawnPoint in m_SpawnPoints )
      {
         spawnPoint.RegisterCoin();
      }
   }

   void Update()
   {
      if ( m_PlayerInside && m_MustSpawnPrefabs )
      {
         if ( !m_Spawning )
         {
            InstantiatePrefabs();
         }
      }
      else if ( m_Spawning )
      {
         // Switched off or left: the timers stop. What was spawned stays until the player is
         // outside.
         StopInstantiation();
         m_Spawning = false;
      }

      if ( !m_PlayerInside && m_PrefabsSpawned )
      {
         DeInstantiatePrefabs();
      }
   }

   void InstantiatePrefabs()
   {
      foreach ( SpawnPoint spawnPoint in m_SpawnPoints )
      {
         spawnPoint.Instantiate();
      }
      m_Spawning = true;
      m_PrefabsSpawned = true;
   }

   void DeInstantiatePrefabs()
   {
      // Each spawn point notes whether its single object was killed before pooling it, so a
      // killed object is not spawned again on the next entry.
      foreach ( SpawnPoint spawnPoint in m_SpawnPoints )
      {
         spawnPoint.DeInstantiate();
      }
      m_Spawning = false;
      m_PrefabsSpawned = false;
   }

   public void SetPlayerInside( bool isPlayerInside )
   {
      m_PlayerInside = isPlayerInside;
   }

   public void MustSpawnPrefabs( bool mustSpawnPrefabs )
   {
      m_MustSpawnPrefabs = mustSpawnPrefabs;
   }

   /// <summary>
   /// One new object from every spawn point that is under its maximum, wherever the player is.
   /// </summary>
   public void SpawnNewPrefabs()
   {
      foreach ( SpawnPoint spawnPoint in m_SpawnPoints )
      {
         spawnPoint.SpawnNewObject();
      }
   }

   /// <summary>
   /// Starts each spawn point's timer: it spawns after its delay, or after its interval when it
   /// has no delay, or at once when it has neither.
   /// </summary>
   public void StartInstantiation()
   {
      foreach ( SpawnPoint spawnPoint in m_SpawnPoints )
      {
         spawnPoint.StartInstantiationTimer();
      }
   }

   public void StopInstantiation()
   {
      foreach ( SpawnPoint spawnPoint in m_SpawnPoints )
      {
         spawnPoint.StopInstantiationTimer();
      }
   }

   /// <summary>
   /// Reaching a checkpoint commits which single objects have been killed, so they stay dead after
   /// a respawn.
   /// </summary>
   void ReceiveCheckpointEvent( GameEventData data )
   {
      foreach ( SpawnPoint spawnPoint in m_SpawnPoints )
      {
         spawnPoint.SaveTempAlive();
      }
   }

   /// <summary>
   /// Everything spawned goes back to the pool and the kills made since the last checkpoint are
   /// forgotten. Update spawns again if the player is still inside. The data is not read, so it
   /// may be null.
   /// </summary>
   public void ReceiveRespawnEvent( GameEventData data )
   {
      if ( m_PrefabsSpawned )
      {
         DeInstantiatePrefabs();
      }

      foreach ( SpawnPoint spawnPoint in m_SpawnPoints )
      {
         spawnPoint.CancelTempAlive();
      }
   }
}

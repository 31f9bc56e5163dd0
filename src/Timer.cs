/*
 * Runs one-shot callbacks after a given length of time, measured by adding the character
 * controller's RealFrameTime to a running total each Update. Timers live in three index-aligned
 * lists holding length, start time and callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class Timer : MonoBehaviour {

   public delegate void TimerFinishedEvent();

   static Timer s_Instance = null;
   public static Timer Instance
   {
      get { return s_Instance; }
   }

   NewRaycastCharacterController m_Controller;
   double m_Time;
   List<float> m_TimerLength;
   List<double> m_InitialTimes;
   List<TimerFinishedEvent> m_Callbacks;

   void Start()
   {
      s_Instance = this;
      m_Controller = FindObjectOfType<NewRaycastCharacterController>();
      m_TimerLength = new List<float>( 10 );
      m_InitialTimes = new List<double>( 10 );
      m_Callbacks = new List<TimerFinishedEvent>( 10 );
   }
	
	void Update ()
   {
      m_Time += m_Controller.RealFrameTime;
      CheckForTimers();
   }

   void CheckForTimers()
   {
      for ( int i = 0; i < m_TimerLength.Count; i++ )
      {
         // Example: a timer of 2 started at a total of 3.0 fires on the first Update where the
         // total reaches 5.0.
         if ( m_Time - m_InitialTimes[i] >= m_TimerLength[i] )
         {
            m_Callbacks[i]();
            RemoveTimer( i );
            // Removal shifts later entries down one, so the index steps back to check the entry
            // now at i.
            i--;
         }
      }
   }

   public void StartTimer( float timerLength, TimerFinishedEvent callback )
   {
      m_TimerLength.Add( timerLength );
      m_InitialTimes.Add( m_Time );
      m_Callbacks.Add( callback );
   }

   public void RemoveTimer( TimerFinishedEvent callback )
   {
      // Only the first equal delegate is removed; a callback never added is ignored.
      int index = m_Callbacks.IndexOf( callback );
      if ( index >= 0 )
      {
         RemoveTimer( index );
      }
   }

   void RemoveTimer( int index )
   {
      m_TimerLength.RemoveAt( index );
      m_InitialTimes.RemoveAt( index );
      m_Callbacks.RemoveAt( index );
   }
}

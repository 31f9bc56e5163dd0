/*
 * Turns each change of the particle system's enableEmission flag into a DoStartEvent or DoEndEvent
 * call, detected by comparing it with last frame's value.
 */
using UnityEngine;

public class EventOnParticleEmission : MonoBehaviour
{
   ParticleSystem m_ParticleSystem;
   bool m_PreviousEmitting;
   
   void Start ()
   {
      m_ParticleSystem = GetComponent<ParticleSystem>();
      DoStart();
   }

   protected virtual void DoStart()
   {
   }
	
	void Update()
   {
      // The previous value starts false, so emission already on at the first Update raises a start
      // event.
      if ( !m_PreviousEmitting && m_ParticleSystem.enableEmission )
      {
         DoStartEvent();
      }
      else if ( m_PreviousEmitting && !m_ParticleSystem.enableEmission )
      {
         DoEndEvent();
      }
      m_PreviousEmitting = m_ParticleSystem.enableEmission;
	}

   protected virtual void DoStartEvent()
   {
   }

   protected virtual void DoEndEvent()
   {
   }
}

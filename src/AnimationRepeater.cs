/*
 * Replays an animation each time the watched animation reaches its end. DoStart sets the event
 * time to 1, so the base class calls DoEvent when the clip finishes; DoEvent arms a countdown of
 * m_TimeBetweenAnimations, and DoUpdate plays the animation when that countdown expires.
 */
using UnityEngine;

public class AnimationRepeater : EventOnAnimation {

   public string m_AnimationToPlay;
   public float m_TimeBetweenAnimations;
   float m_Timer;

   protected override void DoStart()
   {
      if ( m_AnimationToPlay.Equals( string.Empty ) )
      {
         // An empty name means the watched animation itself is repeated.
         m_AnimationToPlay = m_AnimationName;
      }
      m_EventNormalizedTime = 1.0f;
   }

   protected override void DoUpdate()
   {
      if ( m_Timer > 0.0f )
      {
         m_Timer -= FrameTimeManager.FrameTime;
         if ( m_Timer <= 0.0f )
         {
            PlayAnimation();
         }
      }
   }

   protected override void DoEvent()
   {
      if ( m_Timer <= 0.0f && m_AnimationState.enabled )
      {
         m_Timer = m_TimeBetweenAnimations;
         // A zero gap plays at once, because DoUpdate only counts down a positive timer.
         if ( m_Timer == 0.0f )
         {
            PlayAnimation();
         }
      }
   }

   void PlayAnimation()
   {
      // Replaying the same clip needs its time rewound to 0 before Play; a different clip is
      // cross-faded in instead.
      if ( m_AnimationToPlay.Equals( m_AnimationName ) )
      {
         m_AnimationState.normalizedTime = 0.0f;
         m_Animation.Play( m_AnimationName );
      }
      else
      {
         m_Animation.CrossFade( m_AnimationToPlay );
      }
   }
}

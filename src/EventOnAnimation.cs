/*
 * Base class that calls DoEvent once each time a named animation's normalized time crosses
 * m_EventNormalizedTime, with DoStart and DoUpdate hooks for subclasses. Start looks up the
 * Animation and its named state. Update compares this frame's time with last frame's and unwraps
 * looping clips, so a crossing near the loop point is still caught.
 */
using UnityEngine;

public class EventOnAnimation : MonoBehaviour
{
   #region Member Variables
   public float m_EventNormalizedTime;

   public string m_AnimationName;
   protected AnimationState m_AnimationState;
   protected Animation m_Animation;

   float m_PreviousNormalizedTime;
   #endregion

   #region Start Function
   void Start()
   {
      m_Animation = GetComponent<Animation>();
      if ( m_Animation != null )
      {
         m_AnimationState = m_Animation[m_AnimationName];
      }
      DoStart();
   }

   protected virtual void DoStart()
   {
   }
   #endregion

   #region Update Function
   void Update()
   {
      float currentNormalizedTime = m_AnimationState.normalizedTime;

      if ( m_AnimationState.wrapMode == WrapMode.Loop )
      {
         if ( currentNormalizedTime > 1.0f )
         {
            currentNormalizedTime -= Mathf.Floor( currentNormalizedTime );
         }

         // Time went backwards, so the clip looped. An early event shifts the previous time down a
         // cycle; a late one shifts the current time up. Example with event 0.9: previous 0.85 and
         // raw 2.05 give 0.05, then 1.05. That crosses 0.9 and fires, and 0.05 is stored.
         if ( m_PreviousNormalizedTime > currentNormalizedTime )
         {
            if ( m_EventNormalizedTime < 0.5f )
            {
               m_PreviousNormalizedTime--;
            }
            else
            {
               currentNormalizedTime++;
            }
         }
      }

      if ( m_PreviousNormalizedTime < m_EventNormalizedTime && currentNormalizedTime >= m_EventNormalizedTime )
      {
         DoEvent();
      }

      if ( m_AnimationState.wrapMode == WrapMode.Loop && currentNormalizedTime > 1.0f )
      {
         currentNormalizedTime--;
      }

      m_PreviousNormalizedTime = currentNormalizedTime;

      DoUpdate();
   }

   protected virtual void DoUpdate()
   {
   }
   #endregion

   #region Event Function
   protected virtual void DoEvent()
   {
   }
   #endregion
}

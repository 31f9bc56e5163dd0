/*
 * Calls DoEvent once when the tween started by m_TweenEvent passes m_EventNormalizedTime,
 * comparing its normalized time with last frame's value. DoUpdate runs every frame.
 */
using UnityEngine;

public class EventOnITween : MonoBehaviour
{
   #region Member Variables
   public float m_EventNormalizedTime;
   public iTweenEvent m_TweenEvent;

   float m_PreviousNormalizedTime;
   #endregion

   #region Start Function
   void Start()
   {
      DoStart();
   }

   protected virtual void DoStart()
   {
   }
   #endregion

   #region Update Function
   void Update()
   {
      iTween currentITween = m_TweenEvent.GetITween();
      // While no iTween is running, the previous time is kept, so the crossing test resumes from
      // the last value seen.
      if ( currentITween != null )
      {
         float currentNormalizedTime = m_TweenEvent.GetITween().NormalizedTime;

         if ( m_PreviousNormalizedTime < m_EventNormalizedTime && currentNormalizedTime >= m_EventNormalizedTime )
         {
            DoEvent();
         }

         m_PreviousNormalizedTime = currentNormalizedTime;
      }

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

/*
 * Drives all iTweenEvents on this object as a group. StartITweens re-enables tweens already
 * created, or plays events that have none. StopITweens resets or disables them, and ForceUpdate
 * hands each existing tween an explicit frame time. IsTweening reports which of the first two ran
 * last.
 */
using UnityEngine;

public class iTweenManager : MonoBehaviour
{
   iTweenEvent[] m_iTweenEvents;
   bool m_IsTweening;

   public bool IsTweening
   {
      get { return m_IsTweening; }
   }

	void Start ()
   {
      m_iTweenEvents = GetComponents<iTweenEvent>();
	}

   public void StartITweens( bool resetOnInactive )
   {
      // Before Start has collected the events, each call does nothing and IsTweening is unchanged.
      if ( m_iTweenEvents != null )
      {
         foreach ( iTweenEvent currentTween in m_iTweenEvents )
         {
            iTween currentITween = currentTween.GetITween();
            if ( currentITween != null )
            {
               currentITween.enabled = true;
               if ( resetOnInactive )
               {
                  currentITween.ResumeNormalMove();
               }
            }
            else
            {
               currentTween.Play();
            }
         }
         m_IsTweening = true;
      }
   }

   public void StopITweens( bool resetOnInactive )
   {
      if ( m_iTweenEvents != null )
      {
         foreach ( iTweenEvent currentTween in m_iTweenEvents )
         {
            iTween currentITween = currentTween.GetITween();
            if ( currentITween != null )
            {
               // With reset, ReturnToStart is called and the tween is not disabled. Without it the
               // tween is only disabled, so StartITweens can re-enable it.
               if ( resetOnInactive )
               {
                  currentITween.ReturnToStart();
               }
               else
               {
                  currentITween.enabled = false;
               }
            }
         }
         m_IsTweening = false;
      }
   }

   public void ForceUpdate( float deltaTime )
   {
      if ( m_iTweenEvents != null )
      {
         foreach ( iTweenEvent currentTween in m_iTweenEvents )
         {
            iTween currentITween = currentTween.GetITween();
            if ( currentITween != null )
            {
               currentITween.ForceUpdate = true;
               currentITween.ObjectFrameTime = deltaTime;
            }
         }
      }
   }
}

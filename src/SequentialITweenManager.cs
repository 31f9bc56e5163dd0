/*
 * Plays this object's iTweenEvents one at a time, in component order, after resetting its local
 * position, scale and rotation to the values seen at Start. The sequence starts in Start and again
 * each time the object is re-enabled.
 */
using UnityEngine;

public class SequentialITweenManager : MonoBehaviour
{
   iTweenEvent[] m_iTweenEvents;
   int m_CurrentITween = 0;
   Transform m_Transform;
   
   Vector3 m_InitialPosition;
   Vector3 m_InitialScale;
   Quaternion m_InitialRotation;

   void OnEnable()
   {
      // The events are only collected in Start, so the first enable, which comes before Start, is
      // left to Start.
      if ( m_iTweenEvents != null )
      {
         StartSequence();
      }
   }

   void Start()
   {
      m_Transform = transform;
      m_InitialPosition = m_Transform.localPosition;
      m_InitialScale = m_Transform.localScale;
      m_InitialRotation = m_Transform.localRotation;

      m_iTweenEvents = GetComponents<iTweenEvent>();
      foreach ( iTweenEvent currentTween in m_iTweenEvents )
      {
         currentTween.playAutomatically = false;
         currentTween.m_Target = gameObject;
      }
      // If the object is disabled, it'll be disabled before OnEnable has been called (first frame only)
      StartSequence();
   }

   void StartSequence()
   {
      m_Transform.localPosition = m_InitialPosition;
      m_Transform.localScale = m_InitialScale;
      m_Transform.localRotation = m_InitialRotation;
      m_CurrentITween = 0;
      ContinueSequence();
   }

   void ContinueSequence()
   {
      // Plays the current event and advances the index cyclically: with three events it goes 0, 1,
      // 2, 0.
      m_iTweenEvents[m_CurrentITween].Play();
      m_CurrentITween++;
      if ( m_CurrentITween >= m_iTweenEvents.Length )
      {
         m_CurrentITween = 0;
      }
   }
}

/*
 * Retags the object NoDamage after it hits anything not tagged Player, and restores its original
 * tag whenever it is enabled again.
 */
using UnityEngine;

public class NoDamageAfterCollision : MonoBehaviour
{
   string m_Tag = string.Empty;

   void Start()
   {
      m_Tag = tag;
   }

   void OnEnable()
   {
      // The first OnEnable comes before Start, while no tag is cached yet, so the restore is
      // skipped then.
      if ( !m_Tag.Equals( string.Empty ) )
      {
         tag = m_Tag;
      }
   }

   void OnCollisionEnter( Collision collisionInfo )
   {
      if ( !collisionInfo.collider.CompareTag( "Player" ) )
      {
         tag = "NoDamage";
      }
   }
}

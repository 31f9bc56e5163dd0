/*
 * An EnemyBounceAndFall subclass with no added behaviour; the attribute makes Unity add a
 * JumpingEnemyInput alongside it.
 */
using UnityEngine;

[RequireComponent(typeof(JumpingEnemyInput))]
public class JumpingEnemy : EnemyBounceAndFall
{

}

/*
 * Forwards contacts on a child trigger to the IEnemy on its parent object, so any touching HitBox,
 * or one passed in directly, triggers the enemy's kill-from-above handling.
 */
using UnityEngine;

public class JumpOnHead : MonoBehaviour
{

    public IEnemy me;

    void Start()
    {
        if (transform.parent != null)
            me = transform.parent.gameObject.GetComponent(typeof(IEnemy)) as IEnemy;
    }

    void OnTriggerEnter(Collider other)
    {
        HitBox hero = other.gameObject.GetComponent<HitBox>(); 
        if (hero != null)
        {
            me.KillFromAbove(hero, collider);
        }
    }

    public void KillFromAbove(HitBox health)
    {
        if (health != null)
        {
            me.KillFromAbove(health, health.collider);
        }
    }
}

/*
 * Breakable wall platform. When an Enemy-tagged character triggers the platform action, that enemy
 * is damaged and the wall is replaced by its fragments, and a stopper wall also deactivates its
 * puzzle spawn.
 */
using UnityEngine;
public class PuzzleWall : Platform
{
    public GameObject m_WallFragments;
    public GameObject m_PuzzleSpawn;
    public bool m_PuzzleStopper;
    bool m_WallBroken = false;

    EnemyHealth enemyHealth;

    protected override void DoAction(RaycastCollider collider, NewRaycastCharacterController character)
    {
        if(character.CompareTag ("Enemy"))
        {
            enemyHealth = character.GetComponent<EnemyHealth>();
            enemyHealth.Damage(null);
            BreakWall();
        }
    }

    void WallBreak()
    {
        // The guard makes repeated calls do nothing.
        if (!m_WallBroken)
        {
            m_WallFragments.SetActive(true);
            // The fragments are moved under the wall's parent before this object is deactivated,
            // so they stay active and visible.
            m_WallFragments.transform.parent = transform.parent;
            this.gameObject.SetActive(false);
            m_WallBroken = true;

            if (m_PuzzleStopper)
                m_PuzzleSpawn.SetActive(false);
        }
    }

    public void BreakWall()
    {
        WallBreak();
    }
}

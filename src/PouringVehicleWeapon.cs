/*
 * A weapon variant that turns on a spawned projectile's particle emission and parents it to the
 * cannon, then turns emission off in StopShoot. Only the latest projectile's particle system is
 * kept, so StopShoot acts on that one alone.
 */
using UnityEngine;

public class PouringVehicleWeapon : VehicleWeapon 
{
    private ParticleSystem m_ProjectileParticleSystem;

    protected override void DoShoot(GameObject projectile)
    {
        m_ProjectileParticleSystem = projectile.GetComponent<ParticleSystem>();
        if (m_ProjectileParticleSystem != null)
        {
            m_ProjectileParticleSystem.enableEmission = true;
        }

        projectile.transform.parent = m_Cannon.transform;
    }

    protected override void StopShoot()
    {
        if (m_ProjectileParticleSystem != null)
        {
            m_ProjectileParticleSystem.enableEmission = false;
        }
    }
}

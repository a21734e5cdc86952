/*
 * Pooled ranged-shielded enemy shot with no added behaviour: Create pops an instance, configures
 * it with position, area and creator, then shoots it with velocity, direction and damage.
 */
using UnityEngine;

using peldador.Utils;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Particles;

namespace peldador.Cydevex.Projectiles
{
    [PoolElementDescriptor("Prefabs/Enemies/RangedShieldedProjectile", 16)]
    public class RangedShieldedProjectile : BaseEnemyProjectile
    {    
        public static RangedShieldedProjectile Create(Vector3 position, float velocity, int damage, Vector3 direction, Area area, GameObject creator)
        {        
            var projectile = PoolManager.Instance.PopWithoutPoolElement<RangedShieldedProjectile>();
            projectile.Configure(position, area, creator);
            projectile.Shoot(velocity, direction, damage);
            return projectile;
        }
    }
}

/*
 * Pooled sea-horse enemy shot with no added behaviour: Create pops an instance, configures it with
 * position, area and creator, then shoots it with velocity, direction and damage.
 */
using UnityEngine;

using peldador.Utils;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Particles;

namespace peldador.Cydevex.Projectiles
{
    [PoolElementDescriptor("Prefabs/Enemies/SeaHorseProjectile", 8)]
    public class SeaHorseProjectile : BaseEnemyProjectile
    {      
        public static SeaHorseProjectile Create(Vector3 position, float velocity, int damage, Vector3 direction, Area area, GameObject creator)
        {        
            var projectile = PoolManager.Instance.PopWithoutPoolElement<SeaHorseProjectile>();
            projectile.Configure(position, area, creator);
            projectile.Shoot(velocity, direction, damage);
            return projectile;
        }
    }
}

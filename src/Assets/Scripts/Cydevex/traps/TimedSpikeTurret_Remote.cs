/*
 * Spike-firing counterpart on the _Remote timed shooting base. It provides the same projectile,
 * speed and sound as TimedSpikeTurret.
 */
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Configurations;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Traps
{
    public class TimedSpikeTurret_Remote : AbstractTimedShootingTrap_Remote
    {
        #region Fields

        /// <summary>
        /// Defaults to 700. The 600–800 limit applies only to inspector editing, not to values set
        /// in code.
        /// </summary>
        [SerializeField, Range(600f, 800f)]
        private float ProjectileSpeed = 700f;

        #endregion

        #region Base Class Methods

        protected override AbstractProjectile GetProjectile(Facing facing, float projectileVelocity, Area currentArea, GameObject creatorGameObject)
        {
            return AbstractProjectile.Create<SpikeProjectile>(facing, projectileVelocity, currentArea, creatorGameObject);
        }

        protected override float GetProjectileSpeed()
        {
            return ProjectileSpeed;
        }

        protected override void PlayShot(Vector3 position)
        {
            SoundManager.PlaySpikeTurretShot(position);
        }

        #endregion
    }
}

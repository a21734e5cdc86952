/*
 * Timed turret whose shots are fireball projectiles. Its speed comes from the inspector and it
 * plays the fireball turret sound on each shot. The timing and firing themselves come from the
 * base class.
 */
using peldador.Cydevex.AreaManagement;
using UnityEngine;

namespace peldador.Cydevex.Traps
{
    public class TimedFireballShootingTrap : AbstractTimedShootingTrap
    {
        #region Fields


        /// <summary>
        /// Range limits only the inspector slider to 100–300, matching the fireball speed constants
        /// in SpikeTurret. Values set by other means are not clamped here.
        /// </summary>
        [SerializeField, Range (100f, 300f)] 
        private float ProjectileSpeed = 200f;

        #endregion
        
        #region Base Class Methods

        protected override AbstractProjectile GetProjectile(Facing facing, float projectileVelocity, Area currentArea, GameObject creatorGameObject)
        {
            return AbstractProjectile.Create<FireballTrapProjectile>(facing, projectileVelocity, currentArea, creatorGameObject);
        }

        protected override float GetProjectileSpeed()
        {
            return ProjectileSpeed;
        }

        protected override void PlayShot(Vector3 position)
        {
            SoundManager.PlayFireballTurretShot(position);
        }

        #endregion
    }
}

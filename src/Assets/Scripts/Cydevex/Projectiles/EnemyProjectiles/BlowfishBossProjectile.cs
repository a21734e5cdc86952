/*
 * Pooled spike shot for the blowfish boss, flying with a spike trail. Create pops an instance,
 * configures it and shoots it. The Shoot override gets a trail from ParticleRetriever, starts it
 * under the second rotatable child and turns the first child toward the flight direction. On
 * removal the trail is cleared and released before the projectile itself returns to its pool.
 */
using UnityEngine;


using peldador.Utils;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Particles;

namespace peldador.Cydevex.Projectiles
{
    [PoolElementDescriptor("Prefabs/Bosses/BlowfishBossProjectile", 3)]
    public class BlowfishBossProjectile : BaseEnemyProjectile
    {
        [SerializeField]
        private Transform _rotatableEmpty;
        [SerializeField]
        private Transform _rotatableEmpty2;

        private TrailPayload mTrailPayload;

        public static BlowfishBossProjectile Create(Vector3 position, float velocity, int damage, Vector3 direction, Area area, GameObject creator)
        {        
            var projectile = PoolManager.Instance.PopWithoutPoolElement<BlowfishBossProjectile>();
            projectile.Configure(position, area, creator);
            projectile.Shoot(velocity, direction, damage);
            return projectile;
        }

        protected override void Shoot(float velocity, Vector3 direction)
        {
            base.Shoot(velocity, direction);
            this.mTrailPayload = ParticleRetriever.GetTrailPayload(TrailAlias.BlowfishBossSpikeTrail);
            var normalizedDirection = new Vector2(direction.x, direction.z);
            this.mTrailPayload.TrailRenderer.PlayInChildren(_rotatableEmpty2);
            var angle = normalizedDirection.GetAngle();
            // The ground-plane angle of the direction goes through CompensateOrtographicAngle, is
            // converted to degrees, offset by -90° and set as the z rotation; x and y are kept.
            _rotatableEmpty.localEulerAngles = new Vector3(this._rotatableEmpty.localEulerAngles.x, this._rotatableEmpty.localEulerAngles.y, -90f + angle.CompensateOrtographicAngle() * Mathf.Rad2Deg);
        }
        protected override void RemoveInternally()
        {
            // Clearing before release keeps old trail points from showing when the trail is
            // reused.
            this.mTrailPayload.TrailRenderer.Clear();
            this.mTrailPayload.PoolElement.OnPoolElementActionFinished();
			base.RemoveInternally();
        }
    }
}

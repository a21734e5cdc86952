/*
 * A pooled projectile whose prefab path comes from the pool descriptor. It uses the fireball
 * trail, plays a sound through PlayHitEffect, and spawns a hit particle at the impact point on
 * both collisions and trigger hits.
 */
using peldador.Cydevex.Particles;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Traps
{
    [PoolElementDescriptor("Prefabs/FireballTrapProjectile")]
    public class FireballTrapProjectile : AbstractProjectile
    {
        public override void PlayHitEffect(Vector3 position)
        {
            SoundManager.PlayFireballHit(position);
        }

        protected override TrailAlias GetTrailAlias()
        {
            return TrailAlias.FIreballTrail;
        }

        protected override void OnCollisionEnterInternally(Collision collision)
        {
            PlayHitParticle(collision.contacts.First().point);
        }

        protected override void OnTriggerEnterInColliderContainer(Characters.ColliderContainer colliderContainer)
        {
            // A trigger hit has no contact list, so the point is computed between the struck
            // character's scene collider and this projectile's own collider.
            var collisionPoint = colliderContainer.Owner.SceneColliderContainer.Collider.GetCollisionPoint(SceneCollider);

            PlayHitParticle(collisionPoint);
        }

        /// <summary>
        /// The particle is moved and then restarted, so it plays from the start at the new
        /// position.
        /// </summary>
        private void PlayHitParticle(Vector3 position)
        {
            var particle = ParticleRetriever.GetParticle(ParticleAlias.FireballTrapHit);
            particle.transform.position = position;
            particle.Restart();
        }

    }
}

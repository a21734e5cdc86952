/*
 * Runs a pooled boss projectile that Create configures and fires in a single call. Each time it is
 * configured, its Idle animation restarts from the first frame. It spawns a hit particle at the
 * point where it touches a character it damages. The DamageCaused handler is attached once, in
 * Awake.
 */
using System;
using peldador.Cydevex.CameraManagement;
using UnityEngine;
using peldador.Cydevex;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Snapshots;
using peldador.Cydevex.Weapons;
using peldador.Utils;
using peldador.Utils.Animations;
using Random = UnityEngine.Random;

namespace peldador.Cydevex.Projectiles
{
    [PoolElementDescriptor("Prefabs/Bosses/ShamanBossProjectile",9)]
    public class ShamanBossProjectile : BaseEnemyProjectile
    {
        private const string IDLE_ANIMATION_NAME = "Idle";

        private Animator mAnimator;

        protected override void Awake()
        {
            base.Awake();
            DamageCaused += OnDamageCaused;
            mAnimator = GetComponent<Animator>();
        }

        protected override void Configure(Vector3 position, Area area, GameObject creator)
        {
            base.Configure(position, area, creator);
            // Restarting layer 0 at normalized time 0 keeps a reused pooled instance from resuming
            // the animation where its last use stopped.
            mAnimator.Play(IDLE_ANIMATION_NAME, 0, 0);
        }

        private void OnDamageCaused(BaseEnemyProjectile baseEnemyProjectile, Character character)
        {
            // Places the hit particle at the collision point between the struck character's
            // collider and this projectile's SceneCollider.
            Vector3 spawnPoint = character.SceneColliderContainer.Collider.GetCollisionPoint(SceneCollider);
            ParticleSystem shotHit = ParticleRetriever.GetParticle(ParticleAlias.ShamanBossProjectileHit);
            shotHit.transform.position = spawnPoint;
            shotHit.Restart();
        }

        public static ShamanBossProjectile Create(Vector3 position, float velocity, int damage, Vector3 direction, Area area, GameObject creator)
        {
            ShamanBossProjectile projectile = PoolManager.Instance.PopWithoutPoolElement<ShamanBossProjectile>();
            projectile.Configure(position, area, creator);
            projectile.Shoot(velocity, direction, damage);

            return projectile;
        }
    }
}

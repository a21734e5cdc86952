/*
 * Moves a pooled boss projectile across the XZ plane toward a fixed destination and makes it
 * explode when it gets there. Create takes an instance from the pool and configures it.
 * ShootToDestination must then set the radius and destination, because FixedUpdateInternally
 * checks the position against mDestination on every physics step. When the projectile arrives, it
 * calls Remove. The RemoveInternally override then damages the main character if they are inside
 * the explosion radius, shakes the camera and plays the explosion before handing over to the base
 * class.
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
    [PoolElementDescriptor("Prefabs/Bosses/CydevexBossExplosiveProjectile", 6)]
    public class CydevexBossExplosiveProjectile : BaseEnemyProjectile
    {
        /// <summary>
        /// Horizontal distance from the blast point within which the main character takes damage.
        /// ShootToDestination sets it for each shot.
        /// </summary>
        private float mExplosionRadius;
        /// <summary>
        /// Only the x and z of this target are used; the projectile keeps its own height.
        /// </summary>
        private Vector3 mDestination;

        protected override void FixedUpdateInternally()
        {
            if (NeedsToTravel)
            {
                float positionX = transform.position.x;
                float positionZ = transform.position.z;

                // Each axis is tested against the sign of the shot direction, so an axis counts as
                // done once the position reaches or passes the destination on it. Mathf.Sign gives
                // 1 for zero, so a zero component is treated as moving in the positive direction.
                // Example: a direction x of -0.3 gives -1, and with destination x 2 a position of
                // 1.9 is done.
                float directionX = Mathf.Sign(Direction.x);
                float directionZ = Mathf.Sign(Direction.z);

                bool doneMovingX = false;
                bool doneMovingZ = false;

                if (directionX >= 0)
                {
                    if (positionX >= mDestination.x)
                    {
                        doneMovingX = true;
                    }
                }
                else
                {
                    if (positionX <= mDestination.x)
                    {
                        doneMovingX = true;
                    }
                }

                if (directionZ >= 0)
                {
                    if (positionZ >= mDestination.z)
                    {
                        doneMovingZ = true;
                    }
                }
                else
                {
                    if (positionZ <= mDestination.z)
                    {
                        doneMovingZ = true;
                    }
                }

                // Snaps each finished axis onto the destination, which removes any overshoot from
                // the last step. An axis that is still moving keeps its current value.
                transform.position = new Vector3(doneMovingX ? mDestination.x : positionX, transform.position.y, doneMovingZ ? mDestination.z : positionZ);

                // The projectile explodes only when both axes have arrived. NeedsToTravel is
                // cleared before Remove so this branch cannot run again.
                if (doneMovingX && doneMovingZ)
                {
                    NeedsToTravel = false;
                    Remove();
                }
            }
        }

        protected override void RemoveInternally()
        {
            MainCharacter mainCharacter = MainCharacter.Instance;
            // RemoveY drops the height difference, so the blast reaches a vertical cylinder of
            // radius mExplosionRadius, not a sphere.
            Vector3 mainCharacterToProjectileDirection = (MainCharacter.Instance.Position - transform.position).RemoveY();

            float distance = mainCharacterToProjectileDirection.magnitude;

            if (distance <= mExplosionRadius)
            {
                CauseDamage(mainCharacter, false);
            }

            PlayMediumCameraShake();
            PlayExplosionParticles();
            // Base removal runs last, after the effects have read transform.position, so the
            // effects appear at the blast point.
            base.RemoveInternally();
        }

        /// <summary>
        /// Places a sphere whose diameter is twice the explosion radius at the projectile's
        /// position and removes its renderer. It then schedules the sphere's destruction through
        /// GameTimeScheduler.
        /// </summary>
        private void CreateTestSphere()
        {
            GameObject testSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            testSphere.transform.position = transform.position;
            testSphere.transform.localScale = Vector3.one * mExplosionRadius * 2;
            Destroy(testSphere.GetComponent<Renderer>());

            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal,
                () => { Destroy(testSphere); }, 1, 1f);
        }

        /// <summary>
        /// Takes an instance from the pool and configures it. The projectile does not move until
        /// ShootToDestination is called.
        /// </summary>
        public static CydevexBossExplosiveProjectile Create(Vector3 position, Area area, GameObject creator)
        {
            CydevexBossExplosiveProjectile projectile = PoolManager.Instance.PopWithoutPoolElement<CydevexBossExplosiveProjectile>();
            projectile.Configure(position, area, creator);

            return projectile;
        }

        public void ShootToDestination(float velocity, Vector3 destination, int damage, float explosionRadius)
        {
            mExplosionRadius = explosionRadius;
            mDestination = destination;
            SoundManager.SkyShotFire();

            // The direction is flattened to XZ and normalized. Its signs are what
            // FixedUpdateInternally later uses to decide whether each axis has arrived.
            Vector3 direction = (mDestination - transform.position).NormalizedIgnoringY();
            Shoot(velocity, direction, damage);
        }

        private void PlayMediumCameraShake()
        {
            GameCamera.Instance.CameraShaker.Shake(7, 15, 0.4f, 12);
        }

        private void PlayExplosionParticles()
        {
            SoundManager.SkyShotImpact();

            ParticleSystem explosionParticle = ParticleRetriever.GetParticle(ParticleAlias.CydevexBossProjectileExplosion);
            explosionParticle.transform.position = transform.position;
            explosionParticle.transform.localScale *= 3;
            explosionParticle.Restart();
        }
    }
}

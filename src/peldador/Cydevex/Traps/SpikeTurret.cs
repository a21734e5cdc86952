/*
 * Abstract turret with a lifetime. Fire turns a per-facing exit offset into a world spawn point
 * and places a smoke particle there, turned to the facing. It then gets a projectile from the
 * subclass, tracks it until it reports Removed, and plays the shot sound. Prop particle emitters
 * that collide with the turret, other than its own tracked projectiles, make stone effects and, on
 * certain scenery layers, a stone hit sound.
 */
#region Usings

using System;
using System.Collections.Generic;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Particles;
using UnityEngine;
using peldador.Utils;

#endregion

namespace peldador.Cydevex.Traps
{
    public abstract class SpikeTurret : MonoBehaviourWithLifetime
    {
        #region Fields

        /// <summary>
        /// These speed limits match the Range attributes on the spike and fireball turret
        /// subclasses.
        /// </summary>
        public const float MIN_SPIKE_SPEED = 600;
        public const float MAX_SPIKE_SPEED = 800;
        public const float MIN_FIREBALL_SPEED = 100;
        public const float MAX_FIREBALL_SPEED = 300;

        /// <summary>
        /// Spawn offsets in the turret's local space. TransformPoint applies its position, rotation
        /// and scale. Only the four facings are listed, so any other Facing value throws in Fire.
        /// </summary>
        private static readonly Dictionary<Facing, Vector3> PROJECTILE_EXITS = new Dictionary<Facing, Vector3> ()
        {
            { Facing.North, new Vector3 (0.0f, 58.7f, 60.0f) },
            { Facing.South, new Vector3 (0.0f, 58.7f, 0.0f) },
            { Facing.West, new Vector3 (-31.0f, 58.7f, 20.0f) },
            { Facing.East, new Vector3 (31.0f, 58.7f, 20.0f) }
        };

        /// <summary>
        /// Facing angles in radians, counter-clockwise from +x: East 0, North π/2, West π, South
        /// 3π/2.
        /// </summary>
        private static readonly Dictionary<Facing, float> ANGLES_IN_RADIANS = new Dictionary<Facing, float> ()
        {
            { Facing.North, Mathf.PI / 2 },
            { Facing.South, 3 * Mathf.PI / 2 },
            { Facing.West, Mathf.PI },
            { Facing.East, 0 }
        };

        [SerializeField]
        private Facing _facing;
        [SerializeField] private Sprite _northSprite;
        [SerializeField] private Sprite _southSprite;
        [SerializeField] private Sprite _westSprite;

        #endregion

        protected abstract void PlayShot(Vector3 position);

        protected abstract float GetProjectileSpeed();

        protected abstract AbstractProjectile GetProjectile(Facing facing, float projectileVelocity, Area currentArea, GameObject creatorGameObject);

        #region Final Methods

        protected void Fire()
        {
            var spawnPoint = transform.TransformPoint(PROJECTILE_EXITS[_facing]);

            var shotParticle = ParticleRetriever.GetParticle(ParticleAlias.TurretShotSmoke);
            
            shotParticle.transform.position = spawnPoint;

            // Turns the facing angle into a Y rotation of 90° minus the angle. North gives 0, East
            // 90, West −90 and South −180.
            shotParticle.transform.localEulerAngles = new Vector3(shotParticle.transform.localEulerAngles.x,
                90.0f - ANGLES_IN_RADIANS[_facing] * Mathf.Rad2Deg,
                shotParticle.transform.localEulerAngles.z);

            shotParticle.Restart();

            // The projectile is created through the subclass hook in the current area. It is then
            // remembered so collisions from it are ignored below, and Removed is hooked so the
            // list releases it.
            var projectile = GetProjectile(_facing, GetProjectileSpeed(), AreaManager.Instance.CurrentArea, gameObject);
            mCreatedProjectiles.Add(projectile);
            projectile.Removed += OnSpikeProjectileRemoved;
            
            // Set after creation, overriding wherever the projectile was placed when created.
            projectile.transform.position = spawnPoint;

            // The sound plays at the turret's own position, not at the spawn point.
            PlayShot(transform.position);
        }

        #endregion

        #region Private Stuff

        private readonly List<AbstractProjectile> mCreatedProjectiles = new List<AbstractProjectile>();

        /// <summary>
        /// Unsubscribes and drops the projectile, so neither the list nor the event keeps a removed
        /// projectile.
        /// </summary>
        private void OnSpikeProjectileRemoved(AbstractProjectile projectile)
        {
            projectile.Removed -= OnSpikeProjectileRemoved;
            mCreatedProjectiles.Remove(projectile);
        }

        /// <summary>
        /// Only objects carrying a PropParticleEmitter react. Projectiles fired by this turret are
        /// skipped, while any other object, projectile or not, triggers the effect.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            var projectile = collision.gameObject.GetComponent<AbstractProjectile>();
            var propParticleEmitter = collision.gameObject.GetComponent<PropParticleEmitter>();
            if (propParticleEmitter != null)
            {
                if (projectile == null || !mCreatedProjectiles.Contains(projectile))
                {
                    // Uses the first contact's point and normal for the stone particles.
                    var point = collision.contacts.First();
                    PropParticleEffectMaker.Emit(PropEffectType.Stone, point.point, point.normal);

                    int layer = collision.collider.gameObject.layer;
                    // The layer tested is that of the other collider. The hit sound plays only for
                    // these four layers, and at the turret's position.
                    if (layer == (int)Layers.RectScenery || layer == (int)Layers.Destructible ||
                        layer == (int)Layers.PowerSceneryDestructible || layer == (int)Layers.PowerScenerySquareRect)
                    {
                        SoundManager.PlayStoneHit(transform.position);
                    }
                }
            }
        }

        #endregion
    }
}

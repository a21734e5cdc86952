/*
 * Specializes the simple fish enemy with its own death particle and an achievement campaign id of
 * 2. Each sound hook forwards the event position to its matching sound manager call, and the
 * attack range check multiplier is a fixed 2.
 */
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.Particles;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
    public class ZombieFishEnemy : SimpleFishEnemy
    {
        protected override int AchievementCampaignId
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Places the retrieved particle system at the enemy's position and restarts it, so the
        /// effect replays from the start on each death.
        /// </summary>
        protected override void PlayDeathParticles()
        {
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.DeathZombieFish);
            particle.transform.position = base.transform.position;
            particle.Restart();
        }

        protected override void PlayAggroChanged(Vector3 position, bool isInAggressiveMode)
        {
            SoundManager.PlayZombieFishAggroChanged(position, isInAggressiveMode);
        }

        protected override void PlayAttackShout(Vector3 position)
        {
            SoundManager.PlayZombieFishAttackShout(position);
        }

        protected override void PlayAttackSwing(Vector3 position)
        {
            SoundManager.PlayZombieFishAttackSwing(position);
        }

        protected override void PlayAttackHit(Vector3 position)
        {
            SoundManager.PlayZombieFishAttackHit(position);
        }

        protected override void PlayDamageTaken(Vector3 position)
        {
            SoundManager.PlayZombieFishDamageTaken(position);
        }

        protected override void PlayPull(Vector3 position)
        {
            SoundManager.PlayZombieFishPull(position);
        }

        protected override void PlayDeath(Vector3 position)
        {
            SoundManager.PlayZombieFishDeath(position);
        }

        /// <summary>
        /// Returns a fixed factor of 2 for this enemy; how it scales the range check depends on the
        /// base class that calls it.
        /// </summary>
        protected override float GetAttackRangeCheckMultiplier()
        {
            return 2f;
        }
    }
}

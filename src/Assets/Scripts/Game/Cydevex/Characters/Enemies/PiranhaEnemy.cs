/*
 * Piranha variant of the simple fish enemy: it supplies only its achievement campaign id, its
 * death particle and the piranha sound for each hook, while the base class decides when each hook
 * runs.
 */
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Particles;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
    public class PiranhaEnemy : SimpleFishEnemy
    {
        #region Runtime Properties
        protected override int AchievementCampaignId
        {
            get { return 3; }
        }
        #endregion

        #region Methods
        protected override void PlayDeathParticles()
        {
            // Takes a death particle from the retriever, moves it to the fish and restarts it so
            // it plays from the beginning.
            var lParticle = ParticleRetriever.GetParticle(ParticleAlias.DeathPiranhaSoldier);

            lParticle.transform.position = transform.position;
            lParticle.Restart();
        }

        protected override void PlayAggroChanged(Vector3 position, bool isInAggressiveMode)
        {
            // The aggro flag is passed through, so both entering and leaving aggressive mode reach
            // the sound manager.
            SoundManager.PlayPiranhaFishAggroChanged(position, isInAggressiveMode);
        }

        protected override void PlayAttackShout(Vector3 position)
        {
            SoundManager.PlayPiranhaFishAttackShout(position);
        }
        protected override void PlayAttackSwing(Vector3 position)
        {
            SoundManager.PlayPiranhaFishAttackSwing(position);
        }
        protected override void PlayAttackHit(Vector3 position)
        {
            SoundManager.PlayPiranhaFishAttackHit(position);
        }
        protected override void PlayDamageTaken(Vector3 position)
        {
            SoundManager.PlayPiranhaFishDamageTaken(position);
        }

        protected override void PlayPull(Vector3 position)
        {
            SoundManager.PlayPiranhaFishPull(position);
        }

        protected override void PlayDeath(Vector3 position)
        {
            SoundManager.PlayPiranhaFishDeath(position);
        }
        #endregion
    }
}

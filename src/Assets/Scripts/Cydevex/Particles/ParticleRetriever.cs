/*
 * Maps particle and trail aliases to pooled prefabs under the Particles resource folder and hands
 * out instances of them. The static constructor fills three tables with each alias's pool size
 * and, for particles, a flag saying whether the effect plays once. CreatePools turns each entry
 * into a pool keyed by "Particles/" plus the alias name, and it must run before any Get call pops
 * from those paths. GetParticle gives one-shot effects a OneShotParticleDestroyer so they return
 * to their pool by themselves. The trail getters wrap the popped renderer in a payload that keeps
 * its PoolElement for a later release.
 */
using UnityEngine;
using System.Collections.Generic;

using PigeonCoopToolkit.Effects.Trails;
using peldador.Utils;

namespace peldador.Cydevex.Particles
{
    public static class ParticleRetriever
    {
        /// <summary>
        /// Resource folder prefix; the enum member name is appended to it to form each pool path.
        /// </summary>
        private const string FOLDER_PATH = "Particles";
        /// <summary>
        /// Pool size and one-shot flag for each particle alias. An alias missing from this table
        /// gets no pool from CreatePools, and the dictionary lookup in GetParticle throws
        /// KeyNotFoundException for it.
        /// </summary>
        private static Dictionary<ParticleAlias, ParticleData> sParticleData;
        private static Dictionary<TrailAlias, TrailData> sTrailsData;
        /// <summary>
        /// Declared with no entries, so as the table stands CreatePools makes no improved-trail
        /// pools from it.
        /// </summary>
        private static Dictionary<ImprovedTrailAlias, TrailData> sImprovedTrailsData;

        static ParticleRetriever()
        {
            // NumberOfElements is the count handed to CreatePool, so CombatHit gets 15 instances.
            // Entries with IsOneShot false are left without a OneShotParticleDestroyer by
            // GetParticle, so nothing in this class returns them to the pool.
            sParticleData = new Dictionary<ParticleAlias, ParticleData>()
            {
                {ParticleAlias.WalkingDustMainCharacter, new ParticleData() {IsOneShot = false, NumberOfElements = 10}},
                {ParticleAlias.FootprintsMainCharacter, new ParticleData() {IsOneShot = false, NumberOfElements = 10}},
                {ParticleAlias.DeathArmorFish, new ParticleData() {IsOneShot = true, NumberOfElements = 4}},
                {ParticleAlias.DeathBlowFish, new ParticleData() {IsOneShot = true, NumberOfElements = 2}},
                {ParticleAlias.TurretShotSmoke, new ParticleData() {IsOneShot = true, NumberOfElements = 30}},
                {ParticleAlias.GateOpening, new ParticleData() {IsOneShot = false, NumberOfElements = 12}},
                {ParticleAlias.HookCorrectHit, new ParticleData() {IsOneShot = true, NumberOfElements = 4}},
                {ParticleAlias.SlashArmorFish , new ParticleData() {IsOneShot = true, NumberOfElements = 2}},
                {ParticleAlias.BushHit , new ParticleData() {IsOneShot = true, NumberOfElements = 15}},
                {ParticleAlias.PurpleBushHit  , new ParticleData() {IsOneShot = true, NumberOfElements = 15}},
                {ParticleAlias.CyanBushHit , new ParticleData() {IsOneShot = true, NumberOfElements = 15}},
                {ParticleAlias.StoneHit , new ParticleData() {IsOneShot = true, NumberOfElements = 22}},
                {ParticleAlias.CombatHit , new ParticleData() {IsOneShot = true, NumberOfElements = 15}},
                {ParticleAlias.TotemHit, new ParticleData() {IsOneShot = true, NumberOfElements = 8}},
                {ParticleAlias.DeathSeaHorse, new ParticleData() {IsOneShot = true, NumberOfElements = 2}},
                {ParticleAlias.DeathSlime, new ParticleData() {IsOneShot = true, NumberOfElements = 10}},
                {ParticleAlias.DeathRangedShielded, new ParticleData() {IsOneShot = true, NumberOfElements = 2}},
                {ParticleAlias.DeathZombieFish, new ParticleData() {IsOneShot = true, NumberOfElements = 4}},
                {ParticleAlias.DeathPiranhaSoldier, new ParticleData() {IsOneShot = true, NumberOfElements = 4}},
                {ParticleAlias.DeathJellyfish, new ParticleData() {IsOneShot = true, NumberOfElements = 4}},
                {ParticleAlias.DeathPowerBlowfish, new ParticleData() {IsOneShot = true, NumberOfElements = 4}},
                {ParticleAlias.SlimeDamage, new ParticleData() {IsOneShot = true, NumberOfElements = 8}},
                {ParticleAlias.TreeLeavesFalling , new ParticleData() {IsOneShot = true, NumberOfElements = 15}},
                {ParticleAlias.CyanTreeLeavesFalling , new ParticleData() {IsOneShot = true, NumberOfElements = 15}},
                {ParticleAlias.WalkingDustBlowfishBoss, new ParticleData() {IsOneShot = false, NumberOfElements = 1}},
                {ParticleAlias.FootprintsBlowfishBoss, new ParticleData() {IsOneShot = false, NumberOfElements = 1}},
                {ParticleAlias.BlowfishBossSmoke, new ParticleData() {IsOneShot = true, NumberOfElements = 3}},  
                {ParticleAlias.BlowfishBossMorningStarHit, new ParticleData() {IsOneShot = true, NumberOfElements = 1}},
                {ParticleAlias.RunningDustBlowfishBoss, new ParticleData() {IsOneShot = false, NumberOfElements = 1}},
                {ParticleAlias.DeathBlowfishBoss, new ParticleData() {IsOneShot = true, NumberOfElements = 1}},
                {ParticleAlias.HeadFallBlowfishBoss, new ParticleData() {IsOneShot = true, NumberOfElements = 1}},
                {ParticleAlias.PiecesExplodingBlowfishBoss, new ParticleData() {IsOneShot = true, NumberOfElements = 1}},
                {ParticleAlias.PreExplosionBlowfishBoss, new ParticleData() {IsOneShot = true, NumberOfElements = 6}},
                {ParticleAlias.ChestOpening, new ParticleData() {IsOneShot = true, NumberOfElements = 1}},
                {ParticleAlias.ShamanBossConjuringExplosion, new ParticleData() {IsOneShot = true, NumberOfElements = 1}},
                {ParticleAlias.ShamanBossDeathExplosion, new ParticleData() {IsOneShot = true, NumberOfElements = 1}},
                {ParticleAlias.ShamanBossProjectileHit, new ParticleData() {IsOneShot = true, NumberOfElements = 1}},
                {ParticleAlias.CydevexBossProjectileExplosion, new ParticleData() {IsOneShot = true, NumberOfElements = 6}},
                {ParticleAlias.CydevexBossRise, new ParticleData() {IsOneShot = true, NumberOfElements = 1}},
                {ParticleAlias.CydevexBossFall, new ParticleData() {IsOneShot = true, NumberOfElements = 1}},
                {ParticleAlias.CydevexBossPingPongReflect, new ParticleData() {IsOneShot = true, NumberOfElements = 4}},
                {ParticleAlias.CydevexBossPingPongHit, new ParticleData() {IsOneShot = true, NumberOfElements = 1}},
                {ParticleAlias.WalkingSlimyGroundMainCharacter, new ParticleData() {IsOneShot = false, NumberOfElements = 1}},
                {ParticleAlias.MovingPlatformWaterTrail, new ParticleData() {IsOneShot = false, NumberOfElements = 6}},
                {ParticleAlias.FireballTrapHit, new ParticleData() {IsOneShot = true, NumberOfElements = 10}},
                {ParticleAlias.HeartCollected, new ParticleData() {IsOneShot = true, NumberOfElements = 1}},
            };
            // Trail pool sizes only. Trails need no one-shot flag because the holder of the
            // payload releases them through its PoolElement, as the projectile classes do.
            sTrailsData = new Dictionary<TrailAlias, TrailData>()
            {
                {TrailAlias.SpikeTrail, new TrailData() {NumberOfElements = 30}},
                {TrailAlias.PowerBlowfishSpikeTrail, new TrailData() {NumberOfElements = 4}},
                {TrailAlias.BlowfishBossSpikeTrail, new TrailData() {NumberOfElements = 3}},
                {TrailAlias.FIreballTrail, new TrailData() {NumberOfElements = 30}},
            };
            sImprovedTrailsData = new Dictionary<ImprovedTrailAlias, TrailData>()
            {

            };
        }
        /// <summary>
        /// Converting the enum to a string yields the member name, so ParticleAlias.CombatHit
        /// becomes "Particles/CombatHit". Creating and popping must use the same path.
        /// </summary>
        private static string GetPath(ParticleAlias particleAlias)
        {
            var path = FOLDER_PATH + "/" + particleAlias;
            return path;
        }
        /// <summary>
        /// Overload chosen by the alias enum type; it builds the path the same way.
        /// </summary>
        private static string GetPath(TrailAlias trailAlias)
        {
            var path = FOLDER_PATH + "/" + trailAlias;
            return path;
        }
        private static string GetPath(ImprovedTrailAlias trailAlias)
        {
            var path = FOLDER_PATH + "/" + trailAlias;
            return path;
        }
        /// <summary>
        /// Registers one pool for each entry in each table, sized by NumberOfElements.
        /// PoolInitializer calls it after the database-driven pools are created.
        /// </summary>
        public static void CreatePools()
        {
            foreach (var alias in sParticleData.Keys)
            {
                var data = sParticleData[alias];
                var path = GetPath(alias);
                PoolManager.Instance.CreatePool(path, data.NumberOfElements);
            }
            foreach (var alias in sTrailsData.Keys)
            {
                var data = sTrailsData[alias];
                var path = GetPath(alias);
                PoolManager.Instance.CreatePool(path, data.NumberOfElements);
            }
            foreach (var alias in sImprovedTrailsData.Keys)
            {
                var data = sImprovedTrailsData[alias];
                var path = GetPath(alias);
                PoolManager.Instance.CreatePool(path, data.NumberOfElements);
            }
        }

        public static ParticleSystem GetParticle(ParticleAlias particleAlias)
        {
            var path = GetPath(particleAlias);
            // Pops a pooled instance as a ParticleSystem from the alias path. Position and
            // playback are left to the caller, which sets them and calls Restart.
            var particle = PoolManager.Instance.PopWithoutPoolElementOutsideDatabase<ParticleSystem>(path);
            var particleData = sParticleData[particleAlias];
            // A reused instance may still carry the destroyer added on an earlier pop, so this
            // check keeps a second one from being added.
            if (particleData.IsOneShot && particle.GetComponent<OneShotParticleDestroyer>() == null)
            {
                particle.gameObject.AddComponent<OneShotParticleDestroyer>();
            }
            return particle;
        }
        public static TrailPayload GetTrailPayload(TrailAlias trailAlias)
        {
            var path = GetPath(trailAlias);
            // Pops a plain Unity TrailRenderer and wraps it, so the holder can later clear it and
            // release it through its PoolElement.
            var trailRenderer = PoolManager.Instance.PopWithoutPoolElementOutsideDatabase<TrailRenderer>(path);
            return new TrailPayload(trailRenderer);
        }
        public static ImprovedTrailPayload GetTrailPayload(ImprovedTrailAlias trailAlias)
        {
            var path = GetPath(trailAlias);
            // Same as above for a TrailRenderer_Base; the paths come from the ImprovedTrailAlias
            // names.
            var trailRenderer = PoolManager.Instance.PopWithoutPoolElementOutsideDatabase<TrailRenderer_Base>(path);
            return new ImprovedTrailPayload(trailRenderer);
        }
        /// <summary>
        /// Per-alias settings: IsOneShot decides whether GetParticle attaches the destroyer, and
        /// NumberOfElements is the pool size.
        /// </summary>
        private class ParticleData
        {
            public bool IsOneShot;
            public int NumberOfElements;
        }
        /// <summary>
        /// Trail settings hold only the pool size.
        /// </summary>
        private class TrailData
        {
            public int NumberOfElements;
        }
    }
}

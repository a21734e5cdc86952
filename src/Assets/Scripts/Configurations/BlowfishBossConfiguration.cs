/*
 * Holds the tuning data for the blowfish boss. It adds one attack configuration type per attack
 * kind, each extending the shared timing and damage values, plus boss-wide movement,
 * weapon-collider and attack-streak values. Instances of these nested types are meant to live in
 * the base class's AttackConfigurations dictionary and are fetched through GetAttackConfiguration.
 */
using UnityEngine;

namespace peldador.Cydevex.Configurations
{
    public class BlowfishBossConfiguration : BossConfiguration
    {
        /// <summary>
        /// Melee reach is given separately along X and Z, along with a target offset and the
        /// camera-shake settings for the hit.
        /// </summary>
        public class MeleeAttackConfiguration : AttackConfiguration
        {
            public float RangeX { get; set; }
            public float RangeZ { get; set; }

            public float MeleeTargetOffsetX { get; set; }
            public float MinimumCameraShakeMovement { get; set; }
            public float MaximumCameraShakeMovement { get; set; }
            public int NumberOfShakes { get; set; }
            public float ShakeDuration { get; set; }
        }

        /// <summary>
        /// Ranged attack with a reach and a projectile speed.
        /// </summary>
        public class RangedAttackConfiguration : AttackConfiguration
        {
            public float Range { get; set; }
            public float ProjectileVelocity { get; set; }
        }

        /// <summary>
        /// Charge attack that can be used between a minimum and a maximum distance; the percentage
        /// field sets how far along the charge the final animation begins.
        /// </summary>
        public class ChargedAttackConfiguration : AttackConfiguration
        {
            public float MinRange { get; set; }
            public float MaxRange { get; set; }
            public float ChargeSpeedMovement { get; set; }
            public float PercentualDistanceToPlayFinalAnimation { get; set; }
        }

        /// <summary>
        /// Jump-based area attack with a jump duration, a weapon offset, a chance value and its own
        /// camera-shake settings.
        /// </summary>
        public class AreaAttackConfiguration : AttackConfiguration
        {
            public float JumpTime { get; set; }
            public float WeaponOffset { get; set; }
            public float Chance { get; set; }
            public float MinimumCameraShakeMovement { get; set; }
            public float MaximumCameraShakeMovement { get; set; }
            public int NumberOfShakes { get; set; }
            public float ShakeDuration { get; set; }
        }

        public float AggressiveSpeedMovement { get; set; }
        /// <summary>
        /// Nullable, so a boss with no value here can be told apart from one with a zero distance.
        /// </summary>
        public float? KnockbackDistanceToOverride { get; set; }
        public float WeaponColliderZCenterOffset { get; set; }
        public float WeaponColliderZFullSize { get; set; }
        /// <summary>
        /// Caps on how many melee or charge attacks may occur in a row.
        /// </summary>
        public int MaximumNumberOfConsecutiveMeleeAttacks { get; set; }
        public int MaximumNumberOfConsecutiveChargeAttacks { get; set; }
    }
}

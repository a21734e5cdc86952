/*
 * Holds the shaman boss's tunable values: the chances of its moves, the timings and height of the
 * multiplication move, placement around a circle of the given Radius, and two nested attack
 * configurations. All of them are plain properties with no defaults or checks.
 */
using System.Collections.Generic;

namespace peldador.Cydevex.Configurations
{
    public class ShamanBossConfiguration : BossConfiguration
    {
        public float RangedAttackChance { get; set; }
        public float AreaAttackChance { get; set; }
        public float MultiplicationChance { get; set; }
        public float TimeToClimbInMultiplication { get; set; }
        public float TimeToDescendInMultiplication { get; set; }
        public float TimeToGoToCenterInMultiplication { get; set; }
        public float TimeToGoToClockPositionInMultiplication { get; set; }
        public float MultiplicationYPosition { get; set; }
        public float MultiplicationPreDelay { get; set; }
        public float MultiplicationPosDelay { get; set; }
        /// <summary>
        /// An array of angles that stays null until it is assigned. Nothing here ties its length to
        /// any other setting.
        /// </summary>
        public float[] PlacesInRadians { get; set; }
        public float Radius { get; set; }

        public float TimeToTravelAQuadrant { get; set; }
        public float ChanceToChangeClockMovementWay { get; set; }
        /// <summary>
        /// Keyed by an int quadrant count with a float chance for each key. It stays null until
        /// assigned.
        /// </summary>
        public Dictionary<int, float> ChanceToMoveNQuadrants { get; set; }
        /// <summary>
        /// The minimum and maximum are not checked against each other here.
        /// </summary>
        public int MinAttacksBeforeMultiply { get; set; }
        public int MaxAttacksBeforeMultiply { get; set; }

        public class RangedAttackConfiguration : AttackConfiguration
        {
            public float ProjectileVelocity { get; set; }
            /// <summary>
            /// Maps a number of bosses to a maximum number of projectiles. It stays null until
            /// assigned.
            /// </summary>
            public Dictionary<int, int> MaximumNumberOfProjectilesToShotPerNumberOfBosses { get; set; }
        }

        public class AreaRangedAttackConfiguration : AttackConfiguration
        {
            public float PursuitVelocity { get; set; }
        }
    }
}

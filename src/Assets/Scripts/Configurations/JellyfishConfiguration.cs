/*
 * Extends the enemy settings with flee movement and poison area values.
 */
using UnityEngine;

namespace peldador.Cydevex.Configurations
{
    public class JellyfishConfiguration : EnemyConfiguration
    {
        public float FleeSpeedMovement { get; set; }
        public float FleeDistance { get; set; }
        public float PoisonDuration { get; set; }
        public float PoisonRadius { get; set; }
    }
}

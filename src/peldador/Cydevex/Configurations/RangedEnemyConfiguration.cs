/*
 * Enemy settings that add a single shot velocity to EnemyConfiguration.
 */
namespace peldador.Cydevex.Configurations
{
    public class RangedEnemyConfiguration : EnemyConfiguration
    {
        public float ShotVelocity { get; set; }
    }
}

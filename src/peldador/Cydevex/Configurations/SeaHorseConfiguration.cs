/*
 * Enemy settings holding only a shot velocity, declared separately from RangedEnemyConfiguration.
 */
namespace peldador.Cydevex.Configurations
{
    public class SeaHorseConfiguration : EnemyConfiguration
    {
        public float ShotVelocity { get; set; }
    }
}

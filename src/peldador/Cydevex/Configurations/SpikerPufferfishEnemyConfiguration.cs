/*
 * Pufferfish settings, including their stored squared ranges, plus spike speed and spike damage.
 */
namespace peldador.Cydevex.Configurations
{
    public class SpikerPufferfishEnemyConfiguration : PufferfishEnemyConfiguration
    {
        public float SpikeVelocity { get; set; }
        public int SpikeDamage { get; set; }
    }
}

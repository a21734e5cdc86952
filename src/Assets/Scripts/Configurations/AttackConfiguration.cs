/*
 * Timing and damage values that every attack configuration type shares.
 */
namespace peldador.Cydevex.Configurations
{
    public class AttackConfiguration
    {
        public float PreAttackDelay { get; set; }
        public float PosAttackDelay { get; set; }
        public int Damage { get; set; }
    }
}

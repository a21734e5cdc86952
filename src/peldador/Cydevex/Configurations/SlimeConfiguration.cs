/*
 * Slime enemy settings. DamageRange wraps a plain backing field and, unlike the pufferfish ranges,
 * stores no squared value.
 */
namespace peldador.Cydevex.Configurations
{
    public class SlimeConfiguration : EnemyConfiguration
    {
        private float _mDamageRange;

        public float DistanceBetweenCopiesInDegrees { get; set; }
        public float PreAttackDuration { get; set; }

        public float DamageRange
        {
            get { return _mDamageRange; }
            set { _mDamageRange = value; }
        }
        public float PatrolOffsetDistance { get; set; }
    }
}

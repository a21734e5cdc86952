/*
 * Names two attack kinds as enum values, in declared order.
 */
namespace peldador.Cydevex.Configurations
{
    public enum ShamanBossAttackType
    {
        Ranged,
        AreaRanged
    }
}

/*
 * Names four attack kinds as enum values, in declared order.
 */
namespace peldador.Cydevex.Configurations
{
    public enum CydevexBossAttackType
    {
        DeathRay,
        ExplosiveOrbs,
        PingPong,
        TrapManagement
    }
}

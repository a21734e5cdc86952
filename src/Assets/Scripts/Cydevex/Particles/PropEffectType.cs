/*
 * Names five prop effect kinds as enum values, in declared order.
 */
namespace peldador.Cydevex.Particles
{
    public enum PropEffectType
    {
        NormalBush,
        CyanBush,
        PurpleBush,
        Stone,
        Totem
    }
}

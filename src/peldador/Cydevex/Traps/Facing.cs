/*
 * Names four compass directions as an enum.
 */
namespace peldador.Cydevex.Traps
{
    public enum Facing
    {
        North,
        South,
        East,
        West
    }
}

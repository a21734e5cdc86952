/*
 * Names four compass directions used for facing and neighbour tests.
 */
namespace peldador.Cydevex
{
    public enum Direction
    {
        North,
        South,
        East,
        West
    }
}

/*
 * Names a colour channel; values 0, 1 and 2 index Color's R, G and B.
 */
namespace peldador.Cydevex
{
    public enum SingleChannelForceComponent
    {
        R,
        G,
        B
    }
}

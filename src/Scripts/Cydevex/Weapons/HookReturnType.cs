/*
 * Three hook return kinds: Empty, Pulling and Travelling.
 */
namespace peldador.Cydevex.Weapons
{
    public enum HookReturnType
    {
        Empty,
        Pulling,
        Travelling
    }
}

/*
 * Four hook modes: going, going up, returning empty, or returning with something.
 */
namespace peldador.Cydevex
{
    public enum HookMode
    {
        Going,
        GoingUp,
        ReturningEmpty,
        ReturningWithSomething
    }
}

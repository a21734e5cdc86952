/*
 * Abstract input source: each method reports whether a named command is held, released or pressed
 * down, or whether any command was released.
 */
namespace peldador.Cydevex.Controllers
{
    public abstract class BaseController
    {
        public abstract bool IsMakingCommand(string commandName);
        public abstract bool IsMakingCommandUp(string commandName);
        public abstract bool IsMakingCommandDown(string commandName);
        public abstract bool IsMakingAnyCommandUp();
    }
}

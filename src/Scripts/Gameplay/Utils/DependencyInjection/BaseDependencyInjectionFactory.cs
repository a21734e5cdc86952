/*
 * Subclasses implement Load to produce a T; Create sets the result's Listener to the given caller
 * before returning it.
 */
namespace peldador.Utils.DependencyInjection
{
    public abstract class BaseDependencyInjectionFactory
    {
        public T Create<T, TEvents> (TEvents caller) where T : ICaller<TEvents> where TEvents : IEvents
        {
            var component = Load<T, TEvents> ();
            component.Listener = caller;
            return component;
        }

        protected abstract T Load<T, TEvents> () where T : ICaller<TEvents> where TEvents : IEvents;
    }
}

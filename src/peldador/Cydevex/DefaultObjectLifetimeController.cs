/*
 * Fires the base class's activate callback from Start and its sleep callback from OnDestroy.
 */
namespace peldador.Cydevex
{
    public class DefaultObjectLifetimeController : BaseObjectLifetimeController
    {
        private void Start()
        {
            InvokeOnActivate();
        }
		
        private void OnDestroy()
        {
            InvokeOnSleep();
        }
    }
}

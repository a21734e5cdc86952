/*
 * Gives lazy access to one shared PersistenceManager: the first read builds it with the default
 * Unity file interface, and later reads return that same instance.
 */
using peldador.Utils.Persistence;

namespace peldador.Cydevex.Persistence
{
    public static class PersistenceBridge
    {
        private static PersistenceManager _sPersistenceManagerInstance = null;

        public static PersistenceManager PersistenceManager
        {
            get
            {
                if (_sPersistenceManagerInstance == null)
                {
                    _sPersistenceManagerInstance = new PersistenceManager(new DefaultUnityPersistenceFileInterface());
                }
                return _sPersistenceManagerInstance;
            }
        }
    }
}

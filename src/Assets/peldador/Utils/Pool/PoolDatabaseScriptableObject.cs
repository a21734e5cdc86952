/*
 * Asset listing the pool references, loaded lazily on the first access of Instance and cached in a
 * static field.
 */
using UnityEngine;

namespace peldador.Utils
{
    public class PoolDatabaseScriptableObject : ScriptableObject
    {
        #region members

        private static PoolDatabaseScriptableObject _sInstance;

        public PoolReference[] PoolElementsReferences;

        #endregion

        #region properties

        public static PoolDatabaseScriptableObject Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    // An empty path makes ResourceLoader load the asset by its type name from the
                    // Resources root; a null result is retried on the next access.
                    _sInstance = ResourceLoader.Load<PoolDatabaseScriptableObject>(string.Empty);
                }

                return _sInstance;
            }
        }

        #endregion
    }
}

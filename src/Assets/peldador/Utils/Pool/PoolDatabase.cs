/*
 * Static lookups into the pool database asset: builds the asset's path from its type name and
 * finds pool references by alias.
 */
using System;
using System.Linq;

namespace peldador.Utils
{
    public static class PoolDatabase
    {
        #region methods

        public static string GetPathForDatabase()
        {
            var fileName = typeof (PoolDatabaseScriptableObject).Name;
            return PathHelper.CompletePathToAsset(fileName, "asset", "Resources");
        }

        public static PoolReference Reference<T>()
        {
            return ReferenceForAlias(typeof (T).Name);
        }

        public static PoolReference ReferenceForAlias(string alias)
        {
            // First throws InvalidOperationException when no alias matches and returns the
            // earliest entry when several do.
            return PoolDatabaseScriptableObject.Instance.PoolElementsReferences.First(poolReference => poolReference.Alias.Equals(alias));
        }

        #endregion
    }
}

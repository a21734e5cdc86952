/*
 * Database-driven helpers over PoolManager: pools are created from the database's references, and
 * pops resolve an alias, or a type name used as alias, to the resource path that selects the pool.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class PoolManagerExtensions
    {
        #region methods

        public static void CreatePoolsUsingDatabase(this PoolManager poolManager)
        {
            // Each reference becomes a prefab pool keyed by its Path with Quantity initial
            // elements.
            PoolDatabaseScriptableObject.Instance.PoolElementsReferences.ForEach(poolReference => poolManager.CreatePool(poolReference.Path, poolReference.Quantity));
        }

        public static T Pop<T>(this PoolManager poolManager, string alias) where T : PoolElement
        {
            return poolManager.Pop<T>(PoolDatabase.ReferenceForAlias(alias).Path);
        }

        public static T Pop<T>(this PoolManager poolManager) where T : PoolElement
        {
            return Pop<T>(poolManager, typeof (T).Name);
        }
 
        public static T PopWithoutPoolElement<T>(this PoolManager poolManager, string alias) where T : Component
        {
            // Returns the T component from the popped element's GameObject rather than the
            // PoolElement itself.
            return Pop<PoolElement>(poolManager, alias).GetComponent<T>();
        }

        public static T PopWithoutPoolElement<T>(this PoolManager poolManager) where T : Component
        {
            return poolManager.PopWithoutPoolElement<T>(typeof (T).Name);
        }

        public static T PopWithoutPoolElementOutsideDatabase<T>(this PoolManager poolManager, string path) where T : Component
        {
            return poolManager.Pop<PoolElement>(path).GetComponent<T>();
        }

        #endregion
    }
}

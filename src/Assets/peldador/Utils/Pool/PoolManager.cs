/*
 * Singleton registry of pools: prefab pools loaded from Resources paths and object pools built
 * from GameObjects, kept in separate dictionaries. Pools are created and filled on registration,
 * Pop looks in the prefab pools first and then the object pools, and the recharge and push-all
 * calls fan out to every pool in both.
 */
using System.Collections.Generic;

using UnityEngine;

namespace peldador.Utils
{
    public class PoolManager
    {
        #region constants

        /// <summary>
        /// Prefixes keep the two name spaces apart, e.g. path "Enemies/Bat" becomes
        /// "PrefabPool_Enemies/Bat" while object key "Enemies/Bat" becomes
        /// "ObjectPool_Enemies/Bat".
        /// </summary>
        private const string PREFAB_POOL_NAME_PREFIX = "PrefabPool_";
        private const string OBJECT_POOL_NAME_PREFIX = "ObjectPool_";

        #endregion

        #region members

        private Dictionary<string, BasePool> mPrefabPools = new Dictionary<string, BasePool>();
        private Dictionary<string, BasePool> mGameObjectPools = new Dictionary<string, BasePool>();

        #endregion

        #region properties

        public static PoolManager Instance { get; private set; }

        static PoolManager()
	    {
            Instance = new PoolManager();        
	    }

        #endregion

        #region methods

        public void CreatePool(string resourcePath, int initialSize)
        {
            var key = GetPrefabPoolName(resourcePath);
            var pool = new PrefabPool(resourcePath, GetPrefabPoolName(resourcePath), initialSize);
            pool.Initialize();

            // Registering the same path again replaces the stored pool with a freshly filled one.
            mPrefabPools[key] = pool;
        }

        public void CreatePool(string key, GameObject modelObject, int initialSize)
        {
            var poolKey = GetObjectPoolName(key);
            var pool = new ObjectPool(modelObject, poolKey, initialSize);
            pool.Initialize();

            mGameObjectPools[poolKey] = pool;
        }

        public T Pop<T>(string key) where T : PoolElement
        {
            PoolElement poolElement = null;

            if (mPrefabPools.ContainsKey(GetPrefabPoolName(key)))
            {
                poolElement = mPrefabPools[GetPrefabPoolName(key)].Pop();
            }
            else if (mGameObjectPools.ContainsKey(GetObjectPoolName(key)))
            {
                poolElement = mGameObjectPools[GetObjectPoolName(key)].Pop();
            }
            
            // Null when no pool matches the key or the popped element is not a T.
            return poolElement as T;
        }

        private string GetPrefabPoolName(string resourcePath)
        {
            return PREFAB_POOL_NAME_PREFIX + resourcePath;
        }

        private string GetObjectPoolName(string key)
        {
            return OBJECT_POOL_NAME_PREFIX + key;
        }

        public void RechargePools()
        {
            // Each pool refills its idle list up to its own current target size.
            mPrefabPools.Values.ForEach(pool => pool.Recharge());
            mGameObjectPools.Values.ForEach(pool => pool.Recharge());
        }

        public void PushAllElements()
        {
            mPrefabPools.Values.ForEach(pool => pool.PushAll());
            mGameObjectPools.Values.ForEach(pool => pool.PushAll());
        }

        #endregion
    }
}

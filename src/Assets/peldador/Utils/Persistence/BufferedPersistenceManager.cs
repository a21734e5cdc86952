/*
 * Caches persisted values in memory and defers writes: reads go to the file interface once per key
 * through the post processor, and sets only update in-memory dictionaries until Save writes every
 * pending value through the post processor and flushes. The post processor transforms keys before
 * they reach the file and converts values on read and write, while the caches stay keyed by the
 * caller's unprocessed key. The type dictionary records which typed accessor last cached each key,
 * and a read with a different type gets its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace peldador.Utils.Persistence
{
    public class BufferedPersistenceManager : PersistenceManager
    {
        #region members

        /// <summary>
        /// Pending writes keyed by the unprocessed key; entries stay after Save, so each later Save
        /// writes them again.
        /// </summary>
        private Dictionary<string, object> mSettedKeysAndValues = new Dictionary<string, object>();
        /// <summary>
        /// Every value read or set so far; a key here always has an entry in mKeysAndTypes, since
        /// both are added, updated and removed together.
        /// </summary>
        private Dictionary<string, object> mGotKeysAndValues = new Dictionary<string, object>();
        private Dictionary<string, Type> mKeysAndTypes = new Dictionary<string, Type>();

        private IPersistenceManagerPostProcessor mPostProcessor;

        #endregion

        #region constructor

        public BufferedPersistenceManager(IPersistenceFileInterface persistenceFileInterface,
                                          IPersistenceManagerPostProcessor postProcessor)
            : base(persistenceFileInterface)
        {
            mPostProcessor = postProcessor;
        }

        public BufferedPersistenceManager(IPersistenceFileInterface persistenceFileInterface)
            : this(persistenceFileInterface, new DefaultPersistenceManagerPostProcessor())
        {
        }

        #endregion

        #region private methods

        private T GetValue<T>(string key, T defaultValue)
        {
            var type = typeof (T);

            // Gets value from buffer
            if (mGotKeysAndValues.ContainsKey(key))
            {
                // Example: after SetInt32("lives", 3), GetFloat("lives", 1f) finds int stored
                // against float requested and returns 1f, leaving the cache unchanged.
                var valueType = mKeysAndTypes[key];
                if (!valueType.Equals(type))
                {
                    return defaultValue;
                }

                return (T) mGotKeysAndValues[key];
            }

            // Gets value from persistence file and adjusts buffer
            var processedKey = mPostProcessor.ProcessKey(key);
            // The default is passed down so the post processor can return it when the file lacks
            // the key; whatever comes back, default or not, is cached, so later reads skip the
            // file.
            var value = (T)mPostProcessor.ProcessFromInterface(processedKey, defaultValue, type, PersistenceFileInterface);
            mGotKeysAndValues.Add(key, value);
            mKeysAndTypes.Add(key, type);

            return value;
        }

        private void SetValue<T>(string key, T value)
        {
            var type = typeof(T);

            if (mGotKeysAndValues.ContainsKey(key))
            {
                mGotKeysAndValues[key] = value;
                mKeysAndTypes[key] = type;
            }
            else
            {
                mGotKeysAndValues.Add(key, value);
                mKeysAndTypes.Add(key, type);
            } 

            // Nothing reaches the file here; the value waits for Save, and reads of this key are
            // served from the cache meanwhile.
            if (mSettedKeysAndValues.ContainsKey(key))
            {
                mSettedKeysAndValues[key] = value;
            }
            else
            {
                mSettedKeysAndValues.Add(key, value);
            }
        }

        #endregion

        #region Overrides of PersistenceManager

        public override float GetFloat(string key, float defaultValue)
        {
            var value = GetValue(key, defaultValue);
            return value;
        }

        public override int GetInt32(string key, int defaultValue)
        {
            var value = GetValue(key, defaultValue);
            return value;
        }

        public override string GetString(string key, string defaultValue)
        {
            var value = GetValue(key, defaultValue);
            return value;
        }

        public override void SetFloat(string key, float value)
        {
            SetValue(key, value);
        }

        public override void SetInt32(string key, int value)
        {
            SetValue(key, value);
        }

        public override void SetString(string key, string value)
        {
            SetValue(key, value);
        }

        public override void DeleteKey(string key)
        {
            var processedKey = mPostProcessor.ProcessKey(key);
            base.DeleteKey(processedKey);

            // Buffers are cleared after the file delete so a later read goes back to the file
            // instead of returning the deleted value.
            mSettedKeysAndValues.Remove(key);
            mGotKeysAndValues.Remove(key);
            mKeysAndTypes.Remove(key);
        }

        public override void DeleteAll()
        {
            // Pending, cached and type entries are all dropped before the file is wiped, so
            // nothing unsaved survives into a following Save.
            var keys = mSettedKeysAndValues.Keys.ToArray();
            foreach (var key in keys)
            {
                mSettedKeysAndValues.Remove(key);
                mGotKeysAndValues.Remove(key);
                mKeysAndTypes.Remove(key);
            }
            mGotKeysAndValues.Clear();
            mKeysAndTypes.Clear();

            base.DeleteAll();
        }

        public override bool HasKey(string key)
        {
            // A pending set counts as present even before Save; otherwise the file is asked with
            // the processed key, and values that were only read, possibly as defaults, do not
            // count.
            if (mSettedKeysAndValues.ContainsKey(key))
            {
                return true;
            }

            var processedKey = mPostProcessor.ProcessKey(key);
            var hasKey = base.HasKey(processedKey);

            return hasKey;
        }

        private void SaveValue(string key, object value, Type typeOfValue)
        {
            var processedKey = mPostProcessor.ProcessKey(key);
            mPostProcessor.SaveToInterface(processedKey, value, typeOfValue, PersistenceFileInterface);
        }

        public override void Save()
        {
            foreach (var key in mSettedKeysAndValues.Keys)
            {
                var value = mSettedKeysAndValues[key];
                // Every pending key has a type entry, since SetValue writes both.
                var type =  mKeysAndTypes[key];
                SaveValue(key, value, type);
            }

            base.Save();
        }

        #endregion
    }
}

/*
 * Identity post processor used by BufferedPersistenceManager's one-argument constructor: keys pass
 * through unchanged and values go through the file interface's float, int or string accessor
 * chosen by the runtime type.
 */
using System;

namespace peldador.Utils.Persistence
{
    public class DefaultPersistenceManagerPostProcessor : IPersistenceManagerPostProcessor
    {
        #region Implementation of IPersistenceManagerPostProcessor

        public object ProcessFromInterface(string key, object defaultValue, Type typeOfValue,
                                           IPersistenceFileInterface persistenceFileInterface)
        {
            // Stays null for any type other than float, int or string.
            object value = null;
            if (typeOfValue.Equals(typeof (float)))
            {
                // The unboxing casts need defaultValue boxed as exactly the requested type, which
                // BufferedPersistenceManager.GetValue provides by passing typeof(T) with a T
                // default.
                value = persistenceFileInterface.GetFloat(key, (float) defaultValue);
            }
            else if (typeOfValue.Equals(typeof (int)))
            {
                value = persistenceFileInterface.GetInt32(key, (int) defaultValue);
            }
            else if (typeOfValue.Equals(typeof (string)))
            {
                value = persistenceFileInterface.GetString(key, (string) defaultValue);
            }

            return value;
        }

        public void SaveToInterface(string key, object value, Type typeOfValue,
                                    IPersistenceFileInterface persistenceFileInterface)
        {
            // Values of any other type are not written.
            if (typeOfValue.Equals(typeof (float)))
            {
                persistenceFileInterface.SetFloat(key, (float)value);
            }
            else if (typeOfValue.Equals(typeof (int)))
            {
                persistenceFileInterface.SetInt32(key, (int)value);
            }
            else if (typeOfValue.Equals(typeof (string)))
            {
                persistenceFileInterface.SetString(key, (string)value);
            }
        }

        public string ProcessKey(string key)
        {
            return key;
        }

        #endregion
    }
}

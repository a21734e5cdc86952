/*
 * Post processor for BufferedPersistenceManager that stores float, int and string values as
 * encrypted strings and can optionally encrypt keys too. Reads encrypt the default before querying
 * storage so a missing key decrypts back to the default, then parse the text into the requested
 * type; a decryption or parse failure yields the default. Unlike SafePersistenceManager it adds no
 * salt, so any text that decrypts is accepted.
 */
using System;

using peldador.Utils.Security;

namespace peldador.Utils.Persistence
{
    public class SafePersistenceManagerPostProcessor : IPersistenceManagerPostProcessor
    {
        #region members

        private ICryptoProcessor mCryptoProcessor;
        private bool mScrambleKeys;

        #endregion

        #region constructor

        public SafePersistenceManagerPostProcessor(ICryptoProcessor cryptoProcessor, bool scrambleKeys = false)
        {
            mCryptoProcessor = cryptoProcessor;
            mScrambleKeys = scrambleKeys;
        }

        #endregion

        #region Implementation of IPersistenceManagerPostProcessor

        public object ProcessFromInterface(string key, object defaultValue, Type typeOfValue, IPersistenceFileInterface persistenceFileInterface)
        {
            var valueString = GetStringValue(key, defaultValue, persistenceFileInterface);
            // Starts as the default so an unsupported type, or float or int text that fails to
            // parse, returns the default unchanged.
            object value = defaultValue;
            
            if (typeOfValue.Equals(typeof(float)))
            {
                float floatValue;
                if (float.TryParse(valueString, out floatValue))
                {
                    value = floatValue;
                }
            }
            else if (typeOfValue.Equals(typeof(int)))
            {
                int intValue;
                if (int.TryParse(valueString, out intValue))
                {
                    value = intValue;
                }
            }
            else if (typeOfValue.Equals(typeof (string)))
            {
                value = valueString;
            }

            return value;
        }

        public void SaveToInterface(string key, object value, Type typeOfValue, IPersistenceFileInterface persistenceFileInterface)
        {
            // Values of other types are not written; on read such types return the default.
            if (typeOfValue.Equals(typeof (float)) || typeOfValue.Equals(typeof (int)) ||
                typeOfValue.Equals(typeof (string)))
            {
                SetStringValue(key, value, persistenceFileInterface);
            }
        }

        private string GetStringValue(string key, object defaultValue, IPersistenceFileInterface persistenceFileInterface)
        {
            var defaultValueString = defaultValue.ToString();
            var encodedDefaultValue = EncryptValue(defaultValueString);

            // Storage is queried with the key exactly as given; BufferedPersistenceManager passes
            // it already run through ProcessKey.
            var encryptedValue = persistenceFileInterface.GetString(key, encodedDefaultValue);

            try
            {
                var valueString = DecryptValue(encryptedValue);
                return valueString;
            }
            catch (UnableToDecryptException)
            {
                return defaultValueString;
            }
        }

        private void SetStringValue(string key, object value, IPersistenceFileInterface persistenceFileInterface)
        {
            // ToString gives the stored text, for example int 42 is written as Encrypt("42").
            var encodedValue = EncryptValue(value.ToString());
            persistenceFileInterface.SetString(key, encodedValue);
        }

        private string EncryptValue(string value)
        {
            var encodedValue = mCryptoProcessor.Encrypt(value);
            return encodedValue;
        }

        private string DecryptValue(string value)
        {
            var decodedValue = mCryptoProcessor.Decrypt(value);
            return decodedValue;
        }

        public string ProcessKey(string key)
        {
            // When enabled, reads and deletes find an entry only if the crypto processor turns the
            // same key into the same text on every call.
            if (mScrambleKeys)
            {
                key = EncryptValue(key);
            }

            return key;
        }

        #endregion
    }
}

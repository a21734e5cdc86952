/*
 * Stores every value as encrypted text built from a salt followed by the value's ToString, and on
 * read decrypts, checks that the text starts with the salt and strips it. Ints and floats are
 * parsed back from that text, and a missing key, undecryptable text, missing salt or failed parse
 * each yield the caller's default. Keys go to storage unchanged; only values are salted and
 * encrypted.
 */
using UnityEngine;

using System;

using peldador.Utils.Security;

namespace peldador.Utils.Persistence
{
    public class SafePersistenceManager : PersistenceManager
    {
        #region members

        private string mSalt;
        private ICryptoProcessor mCryptoProcessor;

        #endregion

        #region constructors

        public SafePersistenceManager(IPersistenceFileInterface persistenceFileInterface, ICryptoProcessor cryptoProcessor, string salt)
            : base(persistenceFileInterface)
        {
            mSalt = salt;
            mCryptoProcessor = cryptoProcessor;
        }

        #endregion

        #region Overrides of PersistenceManager

        public override string GetString(string key, string defaultValue)
        {
            var stringValue = GetStringValue(key, defaultValue);
            return stringValue;
        }

        public override int GetInt32(string key, int defaultValue)
        {
            // Example with salt "s": SetInt32("k", 5) stores Encrypt("s5"); here decryption gives
            // "s5", the salt is stripped and "5" parses to 5.
            var value = defaultValue;

            var stringValue = GetStringValue(key, defaultValue);
            var success = int.TryParse(stringValue, out value);

            return success ? value : defaultValue;
        }

        public override float GetFloat(string key, float defaultValue)
        {
            var value = defaultValue;

            var stringValue = GetStringValue(key, defaultValue);
            var success = float.TryParse(stringValue, out value);

            return success ? value : defaultValue;
        }

        public override void SetString(string key, string value)
        {
            SetStringValue(key, value);
        }

        public override void SetInt32(string key, int value)
        {
            SetStringValue(key, value);
        }

        public override void SetFloat(string key, float value)
        {
            SetStringValue(key, value);
        }

        #endregion

        #region private methods

        private string GetStringValue(string key, object defaultValue)
        {
            var defaultValueString = defaultValue.ToString();
            // The default is encoded like a stored value so that a missing key, for which storage
            // returns this default, decrypts and passes the salt check back to the plain default
            // text.
            var encodedDefaultValue = EncryptValue(defaultValueString);

            var encryptedValue = base.GetString(key, encodedDefaultValue);

            try
            {
                var decryptedValue = mCryptoProcessor.Decrypt(encryptedValue);

                // Text that decrypts but lacks the salt at position 0 is treated as not written by
                // this class and replaced by the default.
                if (decryptedValue.IndexOf(mSalt) == 0)
                {
                    var valueWithoutSalt = decryptedValue.Substring(mSalt.Length);
                    return valueWithoutSalt;
                }

                return defaultValueString;
            }
            catch (UnableToDecryptException)
            {
                return defaultValueString;
            }
        }

        private void SetStringValue(string key, object value)
        {
            var valueString = value.ToString();
            var encodedValue = EncryptValue(valueString);
            base.SetString(key, encodedValue);
        }

        private string EncryptValue(string value)
        {
            // The salt is prepended before encryption, so it is hidden in the stored text and only
            // visible after Decrypt.
            var encodedValue = mSalt + value;
            encodedValue = mCryptoProcessor.Encrypt(encodedValue);
            return encodedValue;
        }

        #endregion
    }
}

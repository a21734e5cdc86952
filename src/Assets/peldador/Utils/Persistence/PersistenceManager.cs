/*
 * Pass-through persistence API: every method forwards its key and values unchanged to the file
 * interface given at construction. Each member is virtual so subclasses can change reads and
 * writes, and the interface is exposed only to subclasses through a protected property so they can
 * reach storage directly or call base methods.
 */
namespace peldador.Utils.Persistence
{
    public class PersistenceManager
    {
        #region members

        private IPersistenceFileInterface _mPersistenceFileInterface;

        #endregion

        #region constructor

        public PersistenceManager(IPersistenceFileInterface persistenceFileInterface)
        {
            _mPersistenceFileInterface = persistenceFileInterface;
        }

        #endregion

        #region properties

        /// <summary>
        /// BufferedPersistenceManager hands this to its post processor, which does the actual reads
        /// and writes.
        /// </summary>
        protected IPersistenceFileInterface PersistenceFileInterface
        {
            get { return _mPersistenceFileInterface; }
        }
        #endregion

        #region public methods

        public virtual bool HasKey(string key)
        {
            var hasKey = PersistenceFileInterface.HasKey(key);
            return hasKey;
        }

        /// <summary>
        /// Returns whatever the interface gives for a missing key; the PlayerPrefs adapter returns
        /// defaultValue.
        /// </summary>
        public virtual string GetString(string key, string defaultValue)
        {
            var valueString = PersistenceFileInterface.GetString(key, defaultValue);
            return valueString;
        }

        public virtual int GetInt32(string key, int defaultValue)
        {
            var value = PersistenceFileInterface.GetInt32(key, defaultValue);
            return value;
        }

        public virtual float GetFloat(string key, float defaultValue)
        {
            var value = PersistenceFileInterface.GetFloat(key, defaultValue);
            return value;
        }

        public virtual void SetString(string key, string value)
        {
            PersistenceFileInterface.SetString(key, value);
        }

        public virtual void SetInt32(string key, int value)
        {
            PersistenceFileInterface.SetInt32(key, value);
        }

        public virtual void SetFloat(string key, float value)
        {
            PersistenceFileInterface.SetFloat(key, value);
        }

        public virtual void DeleteKey(string key)
        {
            PersistenceFileInterface.DeleteKey(key);
        }

        public virtual void DeleteAll()
        {
            PersistenceFileInterface.DeleteAll();
        }

        /// <summary>
        /// Only this call asks the interface to flush; the set methods leave flushing to it.
        /// </summary>
        public virtual void Save()
        {
            PersistenceFileInterface.Save();
        }

        #endregion
    }
}

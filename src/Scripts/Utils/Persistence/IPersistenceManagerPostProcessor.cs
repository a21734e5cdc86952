/*
 * Sits between a persistence layer and a file interface. It reads and writes values of a given
 * runtime Type as objects through that interface, and it can transform keys.
 */
using System;

namespace peldador.Utils.Persistence
{
    public interface IPersistenceManagerPostProcessor
    {
        object ProcessFromInterface(string key,object defaultValue,Type typeOfValue,IPersistenceFileInterface persistenceFileInterface);
        void SaveToInterface(string key, object value, Type typeOfValue,IPersistenceFileInterface persistenceFileInterface);
        string ProcessKey(string key);
    }
}

/*
 * Abstract contract for a per-language text source: load one language, then ask whether sessions
 * and keys exist and fetch their text.
 */
using UnityEngine;

namespace peldador.Utils
{
    public abstract class BaseLocalizationParser
    {
        public abstract bool Load(SystemLanguage systemLanguage);
        public abstract string GetText(string session, string key);

        public abstract bool ContainsSession(string session);
        public abstract bool ContainsKey(string session, string key);
    }
}

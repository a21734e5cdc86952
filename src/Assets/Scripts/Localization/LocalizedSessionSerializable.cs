/*
 * Serializable session: a name plus its array of named translations.
 */
using System;

namespace peldador.Utils
{
    [Serializable]
    public class LocalizedSessionSerializable
    {
        public string Name;
        public TranslationSerializable[] Translations;
    }
}

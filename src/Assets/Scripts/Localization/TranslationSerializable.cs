/*
 * Serializable translation entry pairing a lookup name with its text.
 */
using System;

namespace peldador.Utils
{
    [Serializable]
    public class TranslationSerializable
    {
        public string Name;
        public string Value;
    }
}

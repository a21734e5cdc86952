/*
 * Unity asset that holds one language's localized sessions, each with its own named translations.
 */
using UnityEngine;

namespace peldador.Utils
{
    public class LocalizationFileScriptableObject : ScriptableObject
    {
        public LocalizedSessionSerializable[] Sessions;
    }
}

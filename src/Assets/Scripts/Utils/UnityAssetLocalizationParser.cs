/*
 * Reads one language's translations from a LocalizationFileScriptableObject asset and answers
 * lookups by linear search. Load must succeed before any query, since every lookup reads the
 * loaded asset's sessions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace peldador.Utils
{
    internal class UnityAssetLocalizationParser : BaseLocalizationParser
    {
        private LocalizationFileScriptableObject mLocalizationFile;
        private SystemLanguage mSystemLanguage;

        public UnityAssetLocalizationParser()
        {

        }

        public override bool Load(SystemLanguage systemLanguage)
        {
            // The asset is requested through ResourceLoader under "Locale" with the language's
            // enum name, such as English. A null result means that language has no translation.
            mLocalizationFile = ResourceLoader.Load<LocalizationFileScriptableObject>("Locale", systemLanguage.ToString(), ResourceLoader.ResourceExtension.Asset);
            mSystemLanguage = systemLanguage;
            return mLocalizationFile != null;
        }

        /// <summary>
        /// Throws KeyNotFoundException, naming the language, when either the session or the key is
        /// missing, so callers check ContainsSession and ContainsKey first.
        /// </summary>
        public override string GetText(string session, string key)
        {
            var localizedSession = GetSession(session);
            if (localizedSession == null)
            {
                throw new KeyNotFoundException("Não foi possível achar a sessão de nome " + session + ", lingua = " + mSystemLanguage.ToString() + " !");
            }

            var translation = GetTranslation(localizedSession, key);
            if (translation == null)
            {
                throw new KeyNotFoundException("Não foi possível achar a tradução de nome na  " + key + ", lingua = " + mSystemLanguage.ToString() + " !");
            }

            return translation.Value;
        }

        /// <summary>
        /// Names are matched with ordinal, case-sensitive Equals, and when names repeat the first
        /// entry wins.
        /// </summary>
        private LocalizedSessionSerializable GetSession(string session)
        {
            return mLocalizationFile.Sessions.FirstOrDefault(lSession => lSession.Name.Equals(session));
        }

        private TranslationSerializable GetTranslation(LocalizedSessionSerializable session, string key)
        {
            return session.Translations.FirstOrDefault(translation => translation.Name.Equals(key));
        }

        public override bool ContainsSession(string session)
        {
            return GetSession(session) != null;
        }

        /// <summary>
        /// Throws rather than returning false when the session itself is missing; only a missing
        /// key gives false.
        /// </summary>
        public override bool ContainsKey(string session, string key)
        {
            var localizedSession = GetSession(session);
            if (localizedSession == null)
            {
                throw new KeyNotFoundException("Não foi possível achar a sessão de nome " + session + ", lingua = " + mSystemLanguage.ToString() + " !");
            }

            var translation = GetTranslation(localizedSession, key);

            return translation != null;
        }
    }
}

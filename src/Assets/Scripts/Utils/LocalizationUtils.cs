/*
 * Global entry point for localized text, backed by parsers of a type the caller chooses: one for a
 * fallback language and one for the device language. Load or LoadWithoutFallback must run before
 * any lookup, since the static parsers start out null. Each lookup goes through a
 * LocalizedSessionHandle built for that call, which tries the device language first.
 */
using System;
using UnityEngine;

namespace peldador.Utils
{
    public static class LocalizationManager
    {
        private static BaseLocalizationParser sFallbackLocalizationParser;
        private static BaseLocalizationParser sCurrentLocalizationParser;
        /// <summary>
        /// False when the device language has no translation. GetSession then passes a null current
        /// parser, so only the fallback answers.
        /// </summary>
        private static bool mHasCurrentLanguageTranslated;
        private static bool mUsesFallback;

        public static SystemLanguage CurrentLanguage
        {
            get
            {
                return Application.systemLanguage;
            }
        }

        /// <summary>
        /// The fallback language must load or this throws InvalidOperationException. The device
        /// language may fail to load, which leaves mHasCurrentLanguageTranslated false. Calling
        /// this again replaces both parsers.
        /// </summary>
        public static void Load<TLocalizationParser>(
            SystemLanguage fallbackLanguage = SystemLanguage.English)
            where TLocalizationParser : BaseLocalizationParser, new()
        {
            mUsesFallback = true;
            sFallbackLocalizationParser = new TLocalizationParser();
            sCurrentLocalizationParser = new TLocalizationParser();

            if (!sFallbackLocalizationParser.Load(fallbackLanguage))
            {
                throw new InvalidOperationException("A língua " + fallbackLanguage.ToString() + " é um fallback e precisa ter uma versão traduzida!");
            }

            var currentSystemLanguage = Application.systemLanguage;

            mHasCurrentLanguageTranslated = sCurrentLocalizationParser.Load(currentSystemLanguage);
        }

        /// <summary>
        /// Loads only the device language and turns off fallback for all later lookups.
        /// </summary>
        public static void LoadWithoutFallback<TLocalizationParser>()
            where TLocalizationParser : BaseLocalizationParser, new()
        {
            mUsesFallback = false;
            sCurrentLocalizationParser = new TLocalizationParser();

            var currentSystemLanguage = Application.systemLanguage;

            var success = sCurrentLocalizationParser.Load(currentSystemLanguage);
        }

        public static string GetText(string session, string key)
        {
            var localizedSession = GetSession(session);
            return localizedSession.GetText(key);
        }

        /// <summary>
        /// Looks up each key in the same session, in order, and joins the results with line breaks.
        /// A missing key contributes an empty string.
        /// </summary>
        public static string GetConcatenatedTexts(string session, params string[] keys)
        {
            string[] texts = new string[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                var text = GetText(session, keys[i]);

                texts[i] = text;
            }

            return StringExtensions.ConcatenateWithLineBreaks(texts);
        }

        /// <summary>
        /// Returns a new handle on every call, holding the parsers that are current at that moment.
        /// </summary>
        public static LocalizedSessionHandle GetSession(string session)
        {
            if (mUsesFallback)
            {
                return new LocalizedSessionHandle(session,
                    sFallbackLocalizationParser,
                    mHasCurrentLanguageTranslated ? sCurrentLocalizationParser : null);
            }
            else
            {
                return new LocalizedSessionHandle(session,
                    sCurrentLocalizationParser);
            }
        }

        /// <summary>
        /// Checks the device language first and asks the fallback only when fallback mode is on.
        /// </summary>
        public static bool ContainsSession(string session)
        {
            var contains = sCurrentLocalizationParser.ContainsSession(session);

            if (!contains && mUsesFallback)
            {
                contains = sFallbackLocalizationParser.ContainsSession(session);
            }

            return contains;
        }

        public static bool ContainsKey(string session, string key)
        {
            bool contains = sCurrentLocalizationParser.ContainsKey(session, key);

            if (!contains && mUsesFallback)
            {
                contains = sFallbackLocalizationParser.ContainsKey(session, key);
            }

            return contains;
        }
    }
}

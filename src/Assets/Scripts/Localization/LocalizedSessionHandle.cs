/*
 * Resolves keys within one session, first against a current-language parser and then, when
 * fallback is enabled, against a second parser. Handles are built by
 * LocalizationManager.GetSession, which decides whether fallback applies and whether the current
 * parser is passed at all.
 */
using System;

namespace peldador.Utils
{
    public class LocalizedSessionHandle
    {
        private BaseLocalizationParser mFallbackLocalizationParser;
        private BaseLocalizationParser mCurrentLocalizationParser;
        private string mSession;
        private bool mUsesFallback;

        private LocalizedSessionHandle(string session, BaseLocalizationParser localizationParser, bool usesFallback)
        {
            mCurrentLocalizationParser = localizationParser;
            mSession = session;
            mUsesFallback = usesFallback;
        }

        internal LocalizedSessionHandle(string session, BaseLocalizationParser fallbackLocalizationParser, BaseLocalizationParser currentLocalizationParser) : this(session, currentLocalizationParser, true)
        {
            mFallbackLocalizationParser = fallbackLocalizationParser;
        }

        internal LocalizedSessionHandle(string session, BaseLocalizationParser localizationParser) : this(session, localizationParser, false)
        {

        }

        /// <summary>
        /// Tries the current parser first and the fallback parser only in fallback mode. A key
        /// found in neither gives an empty string. The session check runs before the key check
        /// because UnityAssetLocalizationParser.ContainsKey throws when the session is absent.
        /// </summary>
        public string GetText(string key)
        {
            string convertedString = string.Empty;
            if (mCurrentLocalizationParser != null && mCurrentLocalizationParser.ContainsSession(mSession) && mCurrentLocalizationParser.ContainsKey(mSession, key))
            {
                convertedString = mCurrentLocalizationParser.GetText(mSession, key);
            }
            else if (mUsesFallback && mFallbackLocalizationParser.ContainsSession(mSession) && mFallbackLocalizationParser.ContainsKey(mSession, key))
            {
                convertedString = mFallbackLocalizationParser.GetText(mSession, key);
            }
            else
            {

            }

            // Turns the two-character sequence backslash-n into a real line break, so asset text
            // typed as A\nB prints on two lines.
            return convertedString.Replace("\\n", "\n");
        }
    }
}

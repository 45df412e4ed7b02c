// Stand-in for I2 Localization's LocalizationManager: the registered language sources, the
// languages they hold and the language the game is shown in, kept in PlayerPrefs.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        // Every LanguageSource registers itself here on Awake.
        public static List<LanguageSource> Sources = new List<LanguageSource>();

        const string LanguageKey = "Language";

        static string currentLanguage;

        // The languages of all sources, in the sources' order, each once.
        public static List<string> GetAllLanguages()
        {
            List<string> all = new List<string>();
            foreach (LanguageSource source in Sources)
            {
                if (source == null) continue;
                foreach (string language in source.GetLanguages())
                {
                    if (!all.Contains(language)) all.Add(language);
                }
            }
            return all;
        }

        // Starts in the language chosen last, or at the first language. A language no source holds
        // is kept, and translations then fall back to each source's first language.
        public static string CurrentLanguage
        {
            get
            {
                if (string.IsNullOrEmpty(currentLanguage)) currentLanguage = PlayerPrefs.GetString(LanguageKey);
                if (!string.IsNullOrEmpty(currentLanguage)) return currentLanguage;
                List<string> all = GetAllLanguages();
                return all.Count > 0 ? all[0] : string.Empty;
            }
            set
            {
                currentLanguage = value;
                PlayerPrefs.SetString(LanguageKey, value);
            }
        }

        // No sources, the saved language read again (tests call it before building another scene).
        public static void ResetForTest()
        {
            Sources.Clear();
            currentLanguage = null;
        }
    }
}

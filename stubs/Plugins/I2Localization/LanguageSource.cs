// Stand-in for I2 Localization's LanguageSource: the game's terms and their translations, read from
// the localization data file that ships beside the game (Localization.csv, one term a line:
// `Key;English;Spanish`, the header naming the languages).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public class LanguageSource : MonoBehaviour
    {
        public const string DefaultFile = "Localization.csv";

        readonly List<string> languages = new List<string>();
        readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

        void Awake()
        {
            if (!LocalizationManager.Sources.Contains(this))
            {
                LocalizationManager.Sources.Add(this);
            }
            Load();
        }

        public List<string> GetLanguages()
        {
            return new List<string>(languages);
        }

        // The term in the current language (the first language when the current one is not here or
        // has no text for it); null for a term the source does not hold.
        public string GetTermTranslation(string term)
        {
            string[] texts;
            if (term == null || !terms.TryGetValue(term, out texts)) return null;
            int index = languages.IndexOf(LocalizationManager.CurrentLanguage);
            if (index >= 0 && !string.IsNullOrEmpty(texts[index])) return texts[index];
            return texts[0];
        }

        void Load()
        {
            string path = Path.Combine(AppContext.BaseDirectory, DefaultFile);
            if (!File.Exists(path))
            {
                Debug.LogWarning("LanguageSource: no localization file at " + path);
                return;
            }
            bool header = true;
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length == 0) continue;
                // The texts are kept as written: their leading and trailing spaces glue sentences.
                string[] fields = line.Split(';');
                if (header)
                {
                    for (int i = 1; i < fields.Length; i++) languages.Add(fields[i].Trim());
                    header = false;
                    continue;
                }
                if (languages.Count == 0) continue;
                string[] texts = new string[languages.Count];
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i] = i + 1 < fields.Length ? fields[i + 1] : string.Empty;
                }
                terms[fields[0].Trim()] = texts;
            }
        }
    }
}

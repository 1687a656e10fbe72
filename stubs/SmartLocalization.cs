// Stand-in for the Smart Localization plugin: key=value texts per language, read from Resources/Localization/<code>.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager instance;

        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        // The code of the language now loaded (null before the first ChangeLanguage).
        public string LoadedLanguage;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null) instance = new LanguageManager();
                return instance;
            }
        }

        // Scenes are never unloaded here: nothing to keep alive.
        public static void SetDontDestroyOnLoad()
        {
        }

        public void ChangeLanguage(string languageCode)
        {
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + languageCode);
            if (asset == null)
            {
                Debug.Log("LanguageManager: no language " + languageCode);
                return;
            }
            texts.Clear();
            foreach (string line in asset.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator <= 0) continue;
                texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r');
            }
            LoadedLanguage = languageCode;
        }

        // Null when the key is missing.
        public string GetTextValue(string key)
        {
            return texts.TryGetValue(key, out string value) ? value : null;
        }

        public string GetSystemLanguageEnglishName()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            if (!culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture)) culture = culture.Parent;
            return culture.Equals(CultureInfo.InvariantCulture) ? "Unknown" : culture.EnglishName;
        }
    }
}

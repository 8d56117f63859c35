// Stand-in for the SmartLocalization plugin: LanguageManager reads the language files shipped in
// src/Assets/Resources/Localization/ (one "key=value" line per text, one file per language code)
// and answers GetTextValue from the loaded one; English is loaded first.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }

        public string languageCode { get; private set; }
    }

    public class LanguageManager
    {
        private const string Folder = "Localization/";
        private static LanguageManager instance;
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.ChangeLanguage("en");
                }
                return instance;
            }
        }

        /// <summary>The instance is kept in a static field, so it already lives across scenes.</summary>
        public static void SetDontDestroyOnLoad()
        {
        }

        public string LoadedLanguage { get; private set; }

        /// <summary>The system's language when a file exists for it, else null.</summary>
        public SmartCultureInfo GetSupportedSystemLanguage()
        {
            string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return Resources.Load<TextAsset>(Folder + code) != null ? new SmartCultureInfo(code) : null;
        }

        public void ChangeLanguage(SmartCultureInfo culture)
        {
            ChangeLanguage(culture.languageCode);
        }

        public void ChangeLanguage(string languageCode)
        {
            TextAsset file = Resources.Load<TextAsset>(Folder + languageCode);
            if (file == null)
            {
                Debug.Log("LanguageManager: no language file for " + languageCode);
                return;
            }
            texts.Clear();
            foreach (string line in file.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r');
                }
            }
            LoadedLanguage = languageCode;
        }

        /// <summary>The text of the key in the loaded language; null when the key has none.</summary>
        public string GetTextValue(string key)
        {
            if (texts.TryGetValue(key, out string value))
            {
                return value;
            }
            Debug.Log("LanguageManager: no text for key " + key);
            return null;
        }
    }
}

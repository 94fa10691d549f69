using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Main
{
    /// <summary>
    /// Raised when the active language changes.
    /// </summary>
    public delegate void LanguageChangedEvent();

    /// <summary>
    /// Texts of the active language, read from Resources/Languages/&lt;language&gt;.txt: one
    /// key=value a line, "\n" in a value is a line break. Starts in the system language when it is
    /// supported, in English otherwise, and survives scene loads.
    /// </summary>
    public class LanguageController : GenericSingletonClass<LanguageController>
    {
        public event LanguageChangedEvent LanguageChanged;

        private string _Language;
        private Dictionary<string, string> _Texts;

        protected void Awake()
        {
            DontDestroyOnLoad(gameObject);
            LoadLanguage(Application.systemLanguage);
        }

        /// <summary>
        /// A key with no text gives an empty string.
        /// </summary>
        public string GetLocalizedValue(string key)
        {
            string value;
            if (key != null && _Texts.TryGetValue(key, out value))
            {
                return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps a language name (any case) to its SystemLanguage; an unsupported name gives English.
        /// </summary>
        public SystemLanguage GetSystemLanguageByString(string language)
        {
            return (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Supported(language));
        }

        /// <summary>
        /// Loads the texts of the language (English when it is not supported) and raises
        /// LanguageChanged when the language differs from the one shown.
        /// </summary>
        public void LoadLanguage(SystemLanguage language)
        {
            var name = Supported(language.ToString());
            var changed = _Language != null && _Language != name;

            _Language = name;
            _Texts = new Dictionary<string, string>();
            foreach (var line in Resources.Load<TextAsset>("Languages/" + name).text.Split('\n'))
            {
                var separator = line.IndexOf('=');
                if (separator > 0)
                {
                    _Texts[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }

            if (changed && LanguageChanged != null)
            {
                LanguageChanged();
            }
        }

        private static string Supported(string language)
        {
            return Enum.GetNames(typeof(SupportedLanguage)).FirstOrDefault(n => string.Equals(n, language, StringComparison.OrdinalIgnoreCase))
                ?? SupportedLanguage.English.ToString();
        }
    }
}

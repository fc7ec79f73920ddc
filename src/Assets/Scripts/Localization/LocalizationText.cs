using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Extentions;
using UnityEngine;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// The game's texts in the chosen language, read from Resources/Localization/&lt;Language&gt;.txt
    /// beside the game (one "key, tab, text" pair a line; "\n" in a text is a line break). A
    /// language without a file uses English; a key without a text shows the key itself.
    /// </summary>
    public static class LocalizationText
    {
        private const string FallbackLanguageName = "English";

        private static readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        private static SystemLanguage? _loadedLanguage;

        /// <summary>
        /// Saved between sessions. The localizators listen to its change and show their texts
        /// again, which reloads the texts for the new language.
        /// </summary>
        public static readonly Observable<SystemLanguage> Language = new Observable<SystemLanguage>(
            () => (SystemLanguage)PlayerPrefs.GetInt("Localization.Language", (int)SystemLanguage.English),
            value => PlayerPrefs.SetInt("Localization.Language", (int)value));

        public static void Initialize()
        {
            Load(Language.Value);
        }

        /// <summary>
        /// The text for the key in the current language, with {0}, {1}... filled from the
        /// parameters when there are any.
        /// </summary>
        public static string GetText(string key, params object[] parameters)
        {
            if (_loadedLanguage != Language.Value)
            {
                Load(Language.Value);
            }
            string text;
            if (!_texts.TryGetValue(key, out text))
            {
                text = key;
            }
            return parameters.Length == 0 ? text : string.Format(text, parameters);
        }

        private static void Load(SystemLanguage language)
        {
            var path = GetFilePath(language.ToString());
            if (!File.Exists(path))
            {
                path = GetFilePath(FallbackLanguageName);
            }
            _texts.Clear();
            foreach (var line in File.ReadAllLines(path))
            {
                var separatorIndex = line.IndexOf('\t');
                if (separatorIndex > 0)
                {
                    _texts[line.Substring(0, separatorIndex)] = line.Substring(separatorIndex + 1).Replace("\\n", "\n");
                }
            }
            _loadedLanguage = language;
        }

        private static string GetFilePath(string languageName)
        {
            return Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", languageName + ".txt");
        }
    }
}

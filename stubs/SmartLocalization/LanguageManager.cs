// A small working replacement of the localisation plug-in's LanguageManager: not the plug-in.
// Reads the current language's key=value file through Resources ("Localization/Language.<code>",
// English when the system's UI language has none).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager _instance;

        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        private LanguageManager()
        {
            var file = Resources.Load<TextAsset>("Localization/Language." + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                ?? Resources.Load<TextAsset>("Localization/Language.en");
            if (file == null)
            {
                return;
            }
            foreach (var line in file.text.Split('\n'))
            {
                var separator = line.IndexOf('=');
                if (separator > 0 && !line.StartsWith("#"))
                {
                    _values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }

        public static LanguageManager Instance
        {
            get { return _instance ?? (_instance = new LanguageManager()); }
        }

        /// <summary>The current language's value for the key, or null where there is none.</summary>
        public string GetTextValue(string key)
        {
            string value;
            return key != null && _values.TryGetValue(key, out value) ? value : null;
        }
    }
}

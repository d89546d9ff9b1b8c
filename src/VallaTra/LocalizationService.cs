using System.Collections.Generic;
using UnityEngine;
using VallaTra.Utils;

namespace VallaTra
{
    /// <summary>
    /// Texts of the game in one language (English), read from the shipped table Resources/Localization
    /// (one key=value line per key) when first asked.
    /// </summary>
    public class LocalizationService : Singleton<LocalizationService>
    {
        private Dictionary<string, string> texts;

        /// <summary>
        /// A key the table lacks comes back as itself.
        /// </summary>
        public string GetTextByKey(string key)
        {
            if (texts == null)
            {
                LoadTexts();
            }
            string text;
            if (key != null && texts.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        private void LoadTexts()
        {
            texts = new Dictionary<string, string>();
            TextAsset table = Resources.Load<TextAsset>("Localization");
            foreach (string line in table.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r');
                }
            }
        }
    }
}

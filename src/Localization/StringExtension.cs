/*
 * Loads the table on the first Translate and keeps it for every later call. While the asset is
 * missing nothing is cached, so each call tries the load again and returns the key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// English texts from Resources/Localization/en, one "key=value" a line. A key the table lacks
    /// comes back as itself.
    /// </summary>
    public static class StringExtension
    {
        private const string TablePath = "Localization/en";

        private static Dictionary<string, string> _table;

        public static string Translate(string key)
        {
            if (_table == null)
            {
                TextAsset asset = Resources.Load<TextAsset>(TablePath);
                if (asset == null)
                    return key;
                _table = Parse(asset.text);
            }

            string text;
            return _table.TryGetValue(key, out text) ? text : key;
        }

        public static string TranslateAndDecorate(this string key)
        {
            return Translate(key).Decorate();
        }

        private static Dictionary<string, string> Parse(string text)
        {
            var table = new Dictionary<string, string>();
            foreach (string line in text.Split('\n'))
            {
                // Splits at the first '=', so "a=b=c" gives key "a" and value "b=c". A line with
                // no '=', or one that starts with it, is skipped, and a repeated key keeps its
                // last value.
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    table[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
            }
            return table;
        }
    }
}

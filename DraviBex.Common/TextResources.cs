/*
 * Looks up screen texts by key in a table that is loaded once per process from an embedded
 * tab-separated resource and shared by every instance. Each instance only chooses which of the two
 * text columns to return, and a lookup that finds nothing shows the key itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DraviBex.Common
{
    /// <summary>
    /// The texts of the screens in German or English, read once from the embedded TextResources.txt
    /// (one line per key: key TAB German TAB English).
    /// </summary>
    public class TextResources
    {
        private static readonly Lazy<Dictionary<string, string[]>> texts = new Lazy<Dictionary<string, string[]>>(Load);

        /// <summary>
        /// Column 1 is the default, and only the exact string "de" selects column 0, so "de-DE"
        /// still gets column 1.
        /// </summary>
        private readonly int index = 1;

        public TextResources(string language)
        {
            if (language == "de") index = 0;
        }

        public string GetTextResource(string key)
        {
            string[] text;
            // A null key, an unknown key or an empty text in the chosen column all return the key.
            if (key != null && texts.Value.TryGetValue(key, out text) && !string.IsNullOrEmpty(text[index])) return text[index];
            return key;
        }

        private static Dictionary<string, string[]> Load()
        {
            Dictionary<string, string[]> result = new Dictionary<string, string[]>();
            try
            {
                using (Stream stream = typeof(TextResources).Assembly.GetManifestResourceStream("DraviBex.Common.TextResources.txt"))
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] parts = line.Split('\t');
                        // Lines with fewer than two tabs or with an empty key are skipped, columns
                        // after the third are ignored, and a repeated key keeps its last line.
                        if (parts.Length < 3 || parts[0].Length == 0) continue;
                        result[parts[0]] = new string[] { parts[1], parts[2] };
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Add(ex, "TextResources::Load()", "Reading the text resources failed.", MessageType.Error);
            }
            return result;
        }
    }
}

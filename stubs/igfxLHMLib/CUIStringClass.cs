// Stand-in for the graphics driver's string module: serves the UI strings from the plain text
// table Strings.en.txt, which lies in the same folder as this assembly. Only English is provided.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace igfxLHMLib
{
    public class CUIStringClass
    {
        const string TableFileName = "Strings.en.txt";
        const uint LANG_ENGLISH_US = 1033;

        static readonly object sync = new object();
        static Dictionary<string, string> table;

        /// <summary>Text of the key in the loaded language (English); "" when the table lacks it.</summary>
        public string LoadStringResource(string key)
        {
            return Lookup(key);
        }

        /// <summary>Text of the key in English; "" when the table lacks it.</summary>
        public string LoadENUStringResource(string key)
        {
            return Lookup(key);
        }

        /// <summary>Customization text of the key; "" (not customized) when the table lacks it.</summary>
        public string LoadCustomizedStringResource(string key)
        {
            return Lookup(key);
        }

        /// <summary>Sets lcid to the language the strings are loaded in and returns the same id (always 1033, English).</summary>
        public uint get_LanguageLoaded(ref uint lcid)
        {
            lcid = LANG_ENGLISH_US;
            return LANG_ENGLISH_US;
        }

        /// <summary>English is laid out left to right.</summary>
        public bool IsRTL()
        {
            return false;
        }

        static string Lookup(string key)
        {
            string text;
            if (key != null && Table.TryGetValue(key, out text))
            {
                return text;
            }
            return "";
        }

        static Dictionary<string, string> Table
        {
            get
            {
                lock (sync)
                {
                    if (table == null)
                    {
                        table = Load(TablePath());
                    }
                    return table;
                }
            }
        }

        static string TablePath()
        {
            string dir = Path.GetDirectoryName(typeof(CUIStringClass).Assembly.Location);
            if (string.IsNullOrEmpty(dir))
            {
                dir = AppContext.BaseDirectory;
            }
            return Path.Combine(dir, TableFileName);
        }

        /// <summary>
        /// Reads lines "key = text". Blank lines and lines starting with '#' are skipped. The key
        /// ends at the first '='; key and text are trimmed. In the text, \n stands for a line
        /// break and \s for a space (for a text that must begin or end with one).
        /// </summary>
        static Dictionary<string, string> Load(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The string table of the driver string module is missing.", path);
            }
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string trimmed = line.Trim();
                int separator = trimmed.IndexOf('=');
                if (trimmed.Length == 0 || trimmed.StartsWith("#") || separator <= 0)
                {
                    continue;
                }
                string key = trimmed.Substring(0, separator).Trim();
                string text = trimmed.Substring(separator + 1).Trim();
                result[key] = text.Replace("\\n", "\n").Replace("\\s", " ");
            }
            return result;
        }
    }
}

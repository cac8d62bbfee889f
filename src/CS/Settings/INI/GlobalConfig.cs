/*
 * The global settings, an INI file in the data folder, read once when first asked.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CS.Settings.INI
{
    public static class GlobalConfig
    {
        /// <summary>
        /// Stays null until the first lookup fills it. Later changes to the file are not read.
        /// </summary>
        private static Dictionary<string, string> values;

        public static string FilePath => Path.Combine(Application.dataPath, "settings.ini");

        public static bool GetBool(string section, string key, bool defaultValue)
        {
            // Keys look like "section.key". A missing key or a value bool.TryParse rejects gives
            // defaultValue. bool.TryParse ignores case, so "True" also parses.
            return Values().TryGetValue(section + "." + key, out string value) && bool.TryParse(value, out bool result)
                ? result
                : defaultValue;
        }

        private static Dictionary<string, string> Values()
        {
            if (values != null)
                return values;

            values = new Dictionary<string, string>();
            string section = "";
            // A missing file reads as no lines, so every GetBool returns its default.
            foreach (string rawLine in File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0])
            {
                string line = rawLine.Trim();
                // Keys before any header fall under the empty section, as ".name". For example,
                // "[Video]" followed by "vsync = true" stores "Video.vsync" → "true".
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2).Trim();
                else if (line.Contains("=") && !line.StartsWith(";"))
                    values[section + "." + line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            }

            return values;
        }
    }
}

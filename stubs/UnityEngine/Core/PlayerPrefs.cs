// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in memory, read from and saved to a file where the Unity player keeps them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> ourValues;

        /// <summary>
        /// The file the values are kept in (stand-in API): where the Unity player keeps them on Linux,
        /// $XDG_CONFIG_HOME/unity3d/company/product (~/.config/...), here as PlayerPrefs.txt.
        /// </summary>
        public static string standInFile
        {
            get
            {
                // The values go to this file on every platform, whereas Unity's Windows player
                // keeps PlayerPrefs in the registry and its macOS player in a plist.
                string config = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (string.IsNullOrEmpty(config)) config = Directory.GetCurrentDirectory();
                return Path.Combine(config, "unity3d", Application.companyName, Application.productName, "PlayerPrefs.txt");
            }
        }

        private static Dictionary<string, object> values
        {
            get
            {
                if (ourValues == null) load();
                return ourValues;
            }
        }

        // Each line: type (i, f or s), a tab, the escaped key, a tab, the escaped value.
        private static void load()
        {
            ourValues = new Dictionary<string, object>();
            string file = standInFile;
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = unescape(parts[1]);
                string value = unescape(parts[2]);
                switch (parts[0])
                {
                    case "i":
                        int i;
                        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) ourValues[key] = i;
                        break;
                    case "f":
                        float f;
                        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) ourValues[key] = f;
                        break;
                    case "s":
                        ourValues[key] = value;
                        break;
                }
            }
        }

        private static string escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            if (ourValues == null) return;
            List<string> keys = new List<string>(ourValues.Keys);
            keys.Sort(StringComparer.Ordinal);
            StringBuilder sb = new StringBuilder();
            foreach (string key in keys)
            {
                object v = ourValues[key];
                string type = v is int ? "i" : v is float ? "f" : "s";
                string text = v is float ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(escape(key)).Append('\t').Append(escape(text)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(standInFile));
            File.WriteAllText(standInFile, sb.ToString(), new UTF8Encoding(false));
        }

        public static void SetInt(string key, int value) { values[key] = value; }

        public static void SetFloat(string key, float value) { values[key] = value; }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
    }
}

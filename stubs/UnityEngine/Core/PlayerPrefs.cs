// Unity stand-in: UnityEngine.PlayerPrefs, kept in a file under Application.persistentDataPath (read again when that path changes).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the prefs in memory, and only Save writes them to the file, whereas Unity also saves
    /// them when the application quits. The float getters and setters, and the GetInt overload that
    /// takes a default, are absent here.
    /// </summary>
    public static class PlayerPrefs
    {
        // key -> [kind ("i" or "s"), value]
        internal static Dictionary<string, string[]> s_Values;
        static string s_File;

        static Dictionary<string, string[]> Values
        {
            get
            {
                string file = Path.Combine(Application.s_PersistentDataPath, "PlayerPrefs.json");
                if (s_Values == null || file != s_File)
                {
                    s_File = file;
                    s_Values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) : new Dictionary<string, string[]>();
                }
                return s_Values;
            }
        }

        public static int GetInt(string key)
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == "i" ? int.Parse(v[1], CultureInfo.InvariantCulture) : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = new[] { "i", value.ToString(CultureInfo.InvariantCulture) };
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == "s" ? v[1] : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = new[] { "s", value };
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void Save()
        {
            Dictionary<string, string[]> values = Values;
            Directory.CreateDirectory(Application.s_PersistentDataPath);
            File.WriteAllText(s_File, JsonSerializer.Serialize(values));
        }
    }
}

// Stand-in for the engine's PlayerPrefs: kept in memory and written through to one plain file,
// whose path is the PLAYERPREFS_PATH environment variable (default: the user's local application data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string Path
        {
            get
            {
                return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EscapeGame", "playerprefs.txt");
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(Path)
                        ? File.ReadAllLines(Path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
            // Every set rewrites the whole file at once here, while Unity writes to disk only on
            // PlayerPrefs.Save or on quit.
            File.WriteAllLines(Path, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var value) && int.TryParse(value, out var i) ? i : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value); }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            File.Delete(Path);
        }
    }
}

// Stand-in for UnityEngine.PlayerPrefs: kept in playerprefs.json in $GAME_DATA_DIR (default ./data), written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> values;

        internal static string DataDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                return Path.GetFullPath(string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "data") : dir);
            }
        }

        static string FilePath => Path.Combine(DataDir, "playerprefs.json");

        internal static void DropCache() => values = null;

        static Dictionary<string, string[]> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string[]>();
                if (File.Exists(FilePath))
                {
                    try
                    {
                        // A file that is not valid JSON is logged as an error and the prefs start
                        // out empty, so the next change overwrites that file.
                        values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) ?? values;
                    }
                    catch (JsonException e)
                    {
                        Debug.LogError("PlayerPrefs file unreadable: " + e.Message);
                    }
                }
                return values;
            }
        }

        static string Get(string key, string type)
        {
            return Values.TryGetValue(key, out string[] v) && v.Length == 2 && v[0] == type ? v[1] : null;
        }

        static void Set(string key, string type, string value)
        {
            Values[key] = new[] { type, value };
            Save();
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, "int") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));

        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, "float") is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;
        public static void SetString(string key, string value) => Set(key, "string", value ?? "");

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            // Deleting writes the file at once here, while Unity keeps changes in memory until
            // Save is called or the application quits.
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(DataDir);
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(Values));
            File.Move(tmp, FilePath, true);
        }
    }
}

// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes: ObscuredInt holds an int, ObscuredPrefs keeps its values in PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [System.Serializable]
    public struct ObscuredInt
    {
        /// <summary>
        /// The value is held as a plain int here, while the real ObscuredInt keeps it encrypted in
        /// memory.
        /// </summary>
        private int value;

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt { value = value };
        }

        public static implicit operator int(ObscuredInt obscured)
        {
            return obscured.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public static class ObscuredPrefs
    {
        public static void SetInt(string key, int value)
        {
            // Values are written unencrypted here, unlike the real ObscuredPrefs.
            PlayerPrefs.SetInt(key, value);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}

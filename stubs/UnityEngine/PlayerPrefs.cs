// Stand-in for Unity's UnityEngine.PlayerPrefs: saved settings, kept in memory for the process.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only integer values are kept. Unity also stores float and string values and writes them
        /// to disk.
        /// </summary>
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void DeleteAll() { ints.Clear(); }
    }
}

// Stand-in for Unity's engine (UnityEngine): PlayerPrefs, values kept in memory and in the file
// "PlayerPrefs.txt" of Application.persistentDataPath (read on first use, written by Save and on quitting).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_Values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        // each line: the key in Base64, a tab, the value
        static Dictionary<string, int> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, int>();
                Application.quitting += Save;
                if (!File.Exists(FilePath)) return s_Values;
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var parts = line.Split('\t');
                    if (parts.Length == 2 && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
                        s_Values[Encoding.UTF8.GetString(Convert.FromBase64String(parts[0]))] = value;
                }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = value;

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values)
                lines.Add(Convert.ToBase64String(Encoding.UTF8.GetBytes(pair.Key)) + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
            File.WriteAllLines(FilePath, lines);
        }
    }
}

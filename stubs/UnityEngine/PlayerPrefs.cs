// Stand-in for the Unity engine's PlayerPrefs: int and float values by key, kept in a
// plain text file given to Player.Reset (one "key=type:value" line each, written on every change),
// or in memory only when no file is given.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string file;

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
            Save();
        }

        public static void Save()
        {
            if (file == null)
                return;
            var lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "int" : "float";
                lines.Add(pair.Key + "=" + type + ":" + string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value));
            }
            File.WriteAllLines(file, lines);
        }

        /// <summary>
        /// Reads the file if there is one; null keeps the values in memory only.
        /// </summary>
        internal static void Load(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                int equals = line.IndexOf('=');
                int colon = line.IndexOf(':', equals + 1);
                if (equals < 0 || colon < 0)
                    continue;
                string key = line.Substring(0, equals);
                string type = line.Substring(equals + 1, colon - equals - 1);
                string text = line.Substring(colon + 1);
                if (type == "int")
                    values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                else
                    values[key] = float.Parse(text, CultureInfo.InvariantCulture);
            }
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.PlayerPrefs, kept in a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        static Dictionary<string, object> s_Values;

        static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                    Load();
                return s_Values;
            }
        }

        // Each key is stored as [type, value]: "i" int, "f" float, "s" string.
        static void Load()
        {
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
                return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    string type = p.Value[0].GetString();
                    string text = p.Value[1].GetString();
                    s_Values[p.Name] = type == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
                        : type == "f" ? float.Parse(text, CultureInfo.InvariantCulture)
                        : (object)text;
                }
        }

        public static void Save()
        {
            Dictionary<string, string[]> data = new Dictionary<string, string[]>();
            foreach (KeyValuePair<string, object> kv in Values)
                data[kv.Key] = kv.Value is int i ? new[] { "i", i.ToString(CultureInfo.InvariantCulture) }
                    : kv.Value is float f ? new[] { "f", f.ToString("R", CultureInfo.InvariantCulture) }
                    : new[] { "s", (string)kv.Value };
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(data));
            File.Move(tmp, FilePath, true);
        }

        /// <summary>
        /// Drops the values held in memory, saved or not, so the next access reads the file again;
        /// Unity's PlayerPrefs has no such member.
        /// </summary>
        internal static void Reload() => s_Values = null;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static void SetFloat(string key, float value) => Values[key] = value;

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value ?? "";

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key) => Values.Remove(key);

        public static void DeleteAll() => Values.Clear();
    }
}

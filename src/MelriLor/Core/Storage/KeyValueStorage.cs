using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Core.Storage
{
    /// <summary>
    /// The game's key-value store. Changes are held in memory; Flush writes the whole key space to
    /// PlayerPrefs as one JSON text, and the first use after a start reads it back.
    /// </summary>
    public static class KeyValueStorage
    {
        private const string PrefsKey = "KeyValueStorage";

        private static Dictionary<string, KeyValue> s_keySpace;

        /// <summary>
        /// Raised at the start of Flush, so that holders of in-memory values can store them first.
        /// </summary>
        public static event Action OnBeforeFlushed;

        private static Dictionary<string, KeyValue> KeySpace
        {
            get
            {
                if (s_keySpace == null)
                {
                    s_keySpace = new Dictionary<string, KeyValue>();
                    var data = (Dictionary<string, object>)MiniJsonEL.Json.Deserialize(PlayerPrefs.GetString(PrefsKey, "{}"));
                    foreach (var pair in data)
                    {
                        s_keySpace[pair.Key] = KeyValue.FromData(pair.Value);
                    }
                    ApplicationEvents.Create();
                }
                return s_keySpace;
            }
        }

        public static bool Contains(string key)
        {
            return KeySpace.ContainsKey(key);
        }

        /// <summary>
        /// The stored value converted to the default's type, or the default when the key is absent.
        /// </summary>
        public static object GetValue(string key, object defaultValue)
        {
            Value value;
            if (!TryGetKeyValue(key, out value))
            {
                return defaultValue;
            }
            return value.ConvertTo(defaultValue.GetType());
        }

        public static void SetValue(string key, Value value)
        {
            KeySpace[key] = value;
        }

        public static bool TryGetValue<T>(string key, out T value)
        {
            Value stored;
            if (TryGetKeyValue(key, out stored))
            {
                value = stored.As<T>();
                return true;
            }
            value = default(T);
            return false;
        }

        public static bool TryGetKeyValue<T>(string key, out T value) where T : KeyValue
        {
            KeyValue stored;
            KeySpace.TryGetValue(key, out stored);
            value = stored as T;
            return value != null;
        }

        /// <summary>
        /// Stores the given table (a new empty one when none is given) and returns its entry.
        /// </summary>
        public static DictionaryValue SetDictionary(string key, Dictionary<string, Value> values = null)
        {
            var dictionary = new DictionaryValue(values ?? new Dictionary<string, Value>());
            KeySpace[key] = dictionary;
            return dictionary;
        }

        public static void Remove(string key)
        {
            KeySpace.Remove(key);
        }

        public static void Clear()
        {
            KeySpace.Clear();
        }

        public static Dictionary<string, KeyValue> GetKeySpace()
        {
            return KeySpace;
        }

        public static void Flush()
        {
            if (OnBeforeFlushed != null)
            {
                OnBeforeFlushed();
            }

            var data = new Dictionary<string, object>();
            foreach (var pair in KeySpace)
            {
                data[pair.Key] = pair.Value.ToData();
            }
            PlayerPrefs.SetString(PrefsKey, MiniJsonEL.Json.Serialize(data));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Forgets the key space and its listeners; the next use reads PlayerPrefs again.
        /// </summary>
        internal static void Unload()
        {
            s_keySpace = null;
            OnBeforeFlushed = null;
        }
    }
}

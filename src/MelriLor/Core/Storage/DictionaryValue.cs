/*
 * Wraps a string-keyed table of Value objects, gives typed reads through As<T>, and turns the
 * whole table into plain data for storage.
 */
using System.Collections.Generic;

namespace MelriLor.Core.Storage
{
    /// <summary>
    /// A stored table of Values under one key.
    /// </summary>
    public class DictionaryValue : KeyValue
    {
        private readonly Dictionary<string, Value> m_values;

        internal DictionaryValue(Dictionary<string, Value> values)
        {
            // Keeps the caller's dictionary itself, so later changes made on either side show in
            // both.
            m_values = values;
        }

        public IEnumerable<string> Keys
        {
            get { return m_values.Keys; }
        }

        public Value this[string key]
        {
            // A missing key throws KeyNotFoundException here; Get and TryGetValue return a default
            // value instead.
            get { return m_values[key]; }
            set { m_values[key] = value; }
        }

        public T Get<T>(string key, T defaultValue)
        {
            T value;
            return TryGetValue(key, out value) ? value : defaultValue;
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            Value stored;
            if (m_values.TryGetValue(key, out stored))
            {
                value = stored.As<T>();
                return true;
            }
            value = default(T);
            return false;
        }

        internal override object ToData()
        {
            var table = new Dictionary<string, object>();
            foreach (var pair in m_values)
            {
                table[pair.Key] = pair.Value.ToData();
            }
            // Each entry becomes its value's own data, and the table is tagged with the word
            // Dictionary as the first item of a two-item list.
            return new List<object> { "Dictionary", table };
        }
    }
}

using System.Collections.Generic;

namespace MelriLor.Core.Storage
{
    /// <summary>
    /// An entry of the storage. Persisted as a two-item list: a type tag, then the value's text (a
    /// Value) or a table of entries (a DictionaryValue).
    /// </summary>
    public abstract class KeyValue
    {
        internal abstract object ToData();

        internal static KeyValue FromData(object data)
        {
            var entry = (List<object>)data;
            var table = entry[1] as Dictionary<string, object>;
            if (table == null)
            {
                return Value.FromData((string)entry[0], (string)entry[1]);
            }

            var values = new Dictionary<string, Value>();
            foreach (var pair in table)
            {
                values[pair.Key] = (Value)FromData(pair.Value);
            }
            return new DictionaryValue(values);
        }
    }
}

/*
 * Pairs each key with the value at the same index of a second list. The indexer's setter either
 * appends to both lists together or overwrites in place, which keeps the two lists the same
 * length. Enumeration walks both lists side by side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Core.Collections
{
    /// <summary>
    /// A dictionary kept in two serialized lists so that the engine saves and copies it. A missing
    /// key reads as the value type's default (null for strings).
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        [SerializeField]
        private List<TKey> m_keys = new List<TKey>();

        [SerializeField]
        private List<TValue> m_values = new List<TValue>();

        public SerializableDictionary()
        {
        }

        public TValue this[TKey key]
        {
            get
            {
                // IndexOf uses the type's default equality and scans from the front, so every read
                // or write takes time in proportion to the number of keys.
                int index = m_keys.IndexOf(key);
                return index < 0 ? default(TValue) : m_values[index];
            }
            set
            {
                int index = m_keys.IndexOf(key);
                if (index < 0)
                {
                    m_keys.Add(key);
                    m_values.Add(value);
                }
                else
                {
                    m_values[index] = value;
                }
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Pairs come out in the order their keys were first set; overwriting a key keeps its
            // place.
            for (int i = 0; i < m_keys.Count; i++)
            {
                yield return new KeyValuePair<TKey, TValue>(m_keys[i], m_values[i]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

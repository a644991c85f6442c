// Stand-in for an analytics event: Send writes its name and fields to the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace MelriLor.Analytics
{
    /// <summary>
    /// Keeps fields in the order added, duplicate keys included; Send only writes the name and each
    /// key=value, formatted in the invariant culture, to the Unity log.
    /// </summary>
    public class AnalyticEvent
    {
        private readonly string m_name;

        private readonly List<KeyValuePair<string, object>> m_fields = new List<KeyValuePair<string, object>>();

        public AnalyticEvent(string name)
        {
            m_name = name;
        }

        public void AddInt(string key, int value)
        {
            Add(key, value);
        }

        public void AddDouble(string key, double value)
        {
            Add(key, value);
        }

        public void AddString(string key, string value)
        {
            Add(key, value);
        }

        public void Add<T>(string key, T value)
        {
            m_fields.Add(new KeyValuePair<string, object>(key, value));
        }

        public void Send()
        {
            var text = new StringBuilder("Analytics: ").Append(m_name);
            foreach (KeyValuePair<string, object> field in m_fields)
            {
                text.Append(" | ").Append(field.Key).Append('=').Append(Convert.ToString(field.Value, CultureInfo.InvariantCulture));
            }
            Debug.Log(text.ToString());
        }
    }
}

/*
 * Wraps one boxed scalar that is built through the implicit conversions and read back through
 * ConvertTo. It persists as a type-code name plus invariant-culture text, and FromData rebuilds
 * the same boxed type from that pair, so an int stays an int after a restart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MelriLor.Core.Storage
{
    /// <summary>
    /// A stored scalar (string, int, bool, double or DateTime) that keeps its type across a restart.
    /// </summary>
    public class Value : KeyValue
    {
        private readonly object m_value;

        private Value(object value)
        {
            m_value = value;
        }

        public static implicit operator Value(int value)
        {
            return new Value(value);
        }

        public static implicit operator Value(bool value)
        {
            return new Value(value);
        }

        public static implicit operator Value(string value)
        {
            return new Value(value);
        }

        public static implicit operator Value(double value)
        {
            return new Value(value);
        }

        public static implicit operator Value(DateTime value)
        {
            return new Value(value);
        }

        public static explicit operator int(Value value)
        {
            return (int)value.ConvertTo(typeof(int));
        }

        public static explicit operator DateTime(Value value)
        {
            return (DateTime)value.ConvertTo(typeof(DateTime));
        }

        /// <summary>
        /// The raw text; a DateTime is written in the round-trip format.
        /// </summary>
        public override string ToString()
        {
            // The round-trip "o" format keeps fractions of a second and the DateTime's kind, which
            // the invariant general format would drop.
            if (m_value is DateTime)
            {
                return ((DateTime)m_value).ToString("o", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(m_value, CultureInfo.InvariantCulture);
        }

        internal object ConvertTo(Type type)
        {
            // Strings go through ToString, so a stored DateTime comes back as "o" text, the same
            // text that ToData persists.
            if (type == typeof(string))
            {
                return ToString();
            }
            // The stored value must be convertible to the requested type; for example, stored text
            // "abc" asked for as int throws FormatException.
            return Convert.ChangeType(m_value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This Value itself when T is a Value, otherwise the value converted to T.
        /// </summary>
        internal T As<T>()
        {
            object self = this;
            // When T is Value or KeyValue, this instance itself is returned and no conversion is
            // attempted.
            return self is T ? (T)self : (T)ConvertTo(typeof(T));
        }

        internal override object ToData()
        {
            // For example, an int 5 persists as ["Int32", "5"], and a null value persists as
            // ["Empty", ""].
            return new List<object> { Convert.GetTypeCode(m_value).ToString(), ToString() };
        }

        internal static Value FromData(string typeCode, string text)
        {
            // Parses the type-code name that ToData wrote; ["Boolean", "True"] becomes a boxed
            // true, and "Empty" restores null.
            var code = (TypeCode)Enum.Parse(typeof(TypeCode), typeCode);
            return new Value(code == TypeCode.Empty ? null : Convert.ChangeType(text, code, CultureInfo.InvariantCulture));
        }
    }
}

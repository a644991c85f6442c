// Stand-in for the Unity engine: the serializer's field rules (new objects get empty arrays/lists and new
// [Serializable] objects; Instantiate copies serialized fields deep and remaps references into the clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Nesting stops at depth 7 here, below the 10 levels Unity's serializer allows for nested
        /// class fields.
        /// </summary>
        const int MaxDepth = 7;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField] instance fields, not [NonSerialized] or readonly, of a serializable type.
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; !Messages.IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral
                        && IsSerializable(f.FieldType))
                        list.Add(f);
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPointer || t.IsByRef)
                return false;
            // Delegates and any struct count as serializable here, whereas Unity skips delegate
            // fields and plain structs without [Serializable], so Instantiate copies fields Unity
            // would not.
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string))
                return true;
            Type element = ElementType(t);
            // Recursing on the element lets jagged arrays and lists of lists count, which Unity
            // does not serialize.
            if (element != null)
                return IsSerializable(element);
            return IsSerializableClass(t);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1)
                return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return t.GetGenericArguments()[0];
            return null;
        }

        internal static object CreateRaw(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        // ---- new objects ----

        internal static void InitFields(object obj) => InitFields(obj, 0);

        static void InitFields(object obj, int depth)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(obj);
                if (value == null)
                {
                    if (t == typeof(string))
                        value = "";
                    else if (t.IsArray)
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (ElementType(t) != null)
                        value = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t) && depth < MaxDepth)
                        value = CreateRaw(t);
                    else
                        continue;
                    f.SetValue(obj, value);
                }
                if (IsSerializableClass(t) && depth < MaxDepth)
                    InitFields(value, depth + 1);
            }
        }

        // ---- copies ----

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map) => CopyFields(src, dst, map, 0);

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Delegate d:
                    return Remap(d, map);
                case string _:
                    return value;
                case Array a:
                {
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        copy.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return copy;
                }
            }
            Type t = value.GetType();
            if (t.IsValueType)
                return value;
            if (ElementType(t) != null)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)value)
                    copy.Add(Copy(e, map, depth));
                return copy;
            }
            if (IsSerializableClass(t))
            {
                if (depth >= MaxDepth)
                    return null;
                object copy = CreateRaw(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        // A delegate whose target is an object of the cloned hierarchy calls the clone's counterpart.
        static Delegate Remap(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate p = part;
                if (part.Target is Object o && map.TryGetValue(o, out Object mapped))
                    p = Delegate.CreateDelegate(part.GetType(), mapped, part.Method);
                result = Delegate.Combine(result, p);
            }
            return result;
        }
    }
}

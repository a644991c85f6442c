// Stand-in for the Unity engine: finds and calls message methods (Awake, Update, SendMessage targets, ...) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        // Methods of that name with no or one parameter, the most derived first; an override hides what it overrides.
        static MethodInfo[] Lookup(Type type, string name)
        {
            if (s_Cache.TryGetValue((type, name), out MethodInfo[] found))
                return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name || m.IsAbstract || m.IsGenericMethodDefinition)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length > 1 || list.Exists(f => SameParameters(f, ps)))
                        continue;
                    list.Add(m);
                }
            found = list.ToArray();
            s_Cache[(type, name)] = found;
            return found;
        }

        static bool SameParameters(MethodInfo m, ParameterInfo[] ps)
        {
            ParameterInfo[] mine = m.GetParameters();
            return mine.Length == ps.Length && (ps.Length == 0 || mine[0].ParameterType == ps[0].ParameterType);
        }

        internal static bool Has(Type type, string name) => Lookup(type, name).Length > 0;

        // The frame messages of a type, indexed as FrameMessageNames, looked up once.
        internal static readonly string[] FrameMessageNames = { "Start", "FixedUpdate", "Update", "LateUpdate" };
        internal const int StartMessage = 0, FixedUpdateMessage = 1, UpdateMessage = 2, LateUpdateMessage = 3;
        static readonly Dictionary<Type, MethodInfo[]> s_Frame = new Dictionary<Type, MethodInfo[]>();

        internal static MethodInfo[] FrameMessages(Type type)
        {
            if (!s_Frame.TryGetValue(type, out MethodInfo[] found))
            {
                found = new MethodInfo[FrameMessageNames.Length];
                for (int i = 0; i < found.Length; i++)
                    foreach (MethodInfo m in Lookup(type, FrameMessageNames[i]))
                        if (m.GetParameters().Length == 0)
                        {
                            found[i] = m;
                            break;
                        }
                s_Frame[type] = found;
            }
            return found;
        }

        // An engine message without argument (Awake, Start, Update, ...). Returns what the method returned.
        internal static object Send(object target, string name)
        {
            foreach (MethodInfo m in Lookup(target.GetType(), name))
                if (m.GetParameters().Length == 0)
                    return Invoke(target, m, null);
            return null;
        }

        // A message with one argument (OnApplicationFocus(bool), ...); a method without parameter is called too.
        internal static void Send(object target, string name, object arg) => Call(target, name, arg, false);

        // Calls the method by name with the value when it takes one; a coroutine method is started
        // (unless the caller wants the enumerator itself).
        internal static object Call(object target, string name, object value, bool returnEnumerator)
        {
            MethodInfo[] methods = Lookup(target.GetType(), name);
            MethodInfo pick = null;
            object[] args = null;
            if (value != null)
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && TryConvert(value, ps[0].ParameterType, out object a))
                    {
                        pick = m;
                        args = new[] { a };
                        break;
                    }
                }
            if (pick == null)
                foreach (MethodInfo m in methods)
                    if (m.GetParameters().Length == 0)
                    {
                        pick = m;
                        break;
                    }
            if (pick == null && value == null)
                foreach (MethodInfo m in methods)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    pick = m;
                    args = new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
                    break;
                }
            if (pick == null)
                return null;
            object result = Invoke(target, pick, args);
            if (!returnEnumerator && result is IEnumerator routine && target is MonoBehaviour mb)
                mb.StartCoroutine(routine);
            return result;
        }

        static bool TryConvert(object value, Type type, out object result)
        {
            result = value;
            if (type.IsInstanceOfType(value))
                return true;
            try
            {
                if (type.IsEnum && value is string s)
                {
                    result = Enum.Parse(type, s, true);
                    return true;
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum)
                {
                    result = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target as Object);
                return null;
            }
        }

        // Runs a callback; an exception is logged and does not stop the frame.
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.ScriptableObject, a data asset.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.InitFields(so);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }

        public static ScriptableObject CreateInstance(string className)
        {
            // The engine matches the class name alone, whatever its namespace.
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in a.GetTypes())
                    if ((t.FullName == className || t.Name == className) && typeof(ScriptableObject).IsAssignableFrom(t))
                        return CreateInstance(t);
            return null;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}

// Stand-in for the Unity engine: UnityEngine.Resources. TextAssets are read from the Resources folder beside the
// build; art that is not there comes back as a blank placeholder of the asked type.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(path);
                if (file != null)
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                return null;
            }
            // A GameObject or abstract type gives null here even where Unity would load a prefab
            // or asset from that path.
            if (systemTypeInstance == typeof(GameObject) || systemTypeInstance.IsAbstract)
                return null;
            Object placeholder = typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance)
                ? ScriptableObject.CreateInstance(systemTypeInstance)
                : (Object)Serializer.CreateRaw(systemTypeInstance);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in s_TextExtensions)
                if (File.Exists(full + ext))
                    return full + ext;
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                return f;
            return null;
        }
    }
}

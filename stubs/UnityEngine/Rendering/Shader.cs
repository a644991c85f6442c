// Stand-in for the Unity engine: Shader (a name only; nothing is compiled or drawn).
namespace UnityEngine
{
    public sealed class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }
}

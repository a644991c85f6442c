// Stand-in for the Unity engine: Mesh (no geometry is kept or drawn here).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public void Clear()
        {
        }
    }
}

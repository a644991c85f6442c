// Stand-in for the Unity engine: MeshRenderer (settings kept, nothing drawn).
namespace UnityEngine
{
    public sealed class MeshRenderer : Renderer
    {
    }
}

// Stand-in for the Unity engine: Outline, an outline effect on a Graphic (kept, not drawn).
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}

// Stand-in for the Unity engine: VerticalLayoutGroup.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}

// Stand-in for the Unity engine: RuntimeAnimatorController, the state machine asset an Animator runs (a name only).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}

// Stand-in for the Unity engine: the UnityAction delegates that UnityEvents call.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}

// Stand-in for the Unity engine: AnimationEvent, a call that an animation clip makes (delivered by the host).
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public AnimationEvent()
        {
            stringParameter = "";
            functionName = "";
        }

        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public string functionName { get; set; }
        public float time { get; set; }
        public SendMessageOptions messageOptions { get; set; }
        public AnimationState animationState { get; set; }
    }
}

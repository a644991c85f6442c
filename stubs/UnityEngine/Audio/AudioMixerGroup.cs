// Stand-in for the Unity engine: AudioMixerGroup, a mixer channel a source plays through (a name only).
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

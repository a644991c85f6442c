// Stand-in for the Unity engine: AudioClip, a sound asset (a name and a length; no samples).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // A placeholder clip lasts one second.
        [SerializeField]
        private float m_Length = 1f;

        public float length => m_Length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }
}

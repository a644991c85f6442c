// Stand-in for the Unity engine: ParticleSystem (keeps whether it plays; no particles are simulated).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        private float m_Duration = 5f;

        [SerializeField]
        private bool m_Loop = true;

        private bool m_Playing;
        private float m_StartTime;

        public float duration => m_Duration;

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        // Playing from Play until Stop, or for its duration of game time unless it loops.
        public bool isPlaying => m_Playing && (m_Loop || Time.time - m_StartTime < m_Duration);

        /// <summary>
        /// Simply the inverse here; Unity keeps isStopped false after Stop until its last particle
        /// has died.
        /// </summary>
        public bool isStopped => !isPlaying;

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            m_StartTime = Time.time;
            m_Playing = true;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    if (child != this)
                        child.Play(false);
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    if (child != this)
                        child.Stop(false);
                }
            }
        }
    }
}

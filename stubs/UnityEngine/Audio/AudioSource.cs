// Stand-in for the Unity engine: AudioSource (keeps what it plays; a clip plays for its length of game time).
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;

        [SerializeField]
        private AudioMixerGroup m_OutputAudioMixerGroup;

        [SerializeField]
        private float m_Volume = 1f;

        [SerializeField]
        private float m_Pitch = 1f;

        [SerializeField]
        private float m_PanStereo;

        [SerializeField]
        private bool m_Loop;

        [SerializeField]
        private bool m_Mute;

        private bool m_Playing;
        private bool m_Paused;
        // Position in the clip when play last started, and the game time it started.
        private float m_StartPosition;
        private float m_StartTime;
        private float m_OneShotEnd;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputAudioMixerGroup; }
            set { m_OutputAudioMixerGroup = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public float panStereo
        {
            get { return m_PanStereo; }
            set { m_PanStereo = Mathf.Clamp(value, -1f, 1f); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        private float ClipLength => m_Clip != null ? m_Clip.length : 0f;

        // A clip that has played to its end (and does not loop) stops, as in the engine.
        private void Refresh()
        {
            // Position advances one to one with Time.time, so pitch does not change playback speed
            // and Time.timeScale does, unlike Unity, where pitch scales playback and timeScale
            // leaves audio alone.
            if (m_Playing && !m_Paused && !m_Loop && m_StartPosition + (Time.time - m_StartTime) >= ClipLength)
            {
                m_Playing = false;
                m_StartPosition = 0f;
            }
        }

        public bool isPlaying
        {
            get
            {
                Refresh();
                return (m_Playing && !m_Paused) || Time.time < m_OneShotEnd;
            }
        }

        public float time
        {
            get
            {
                Refresh();
                if (!m_Playing || m_Paused)
                    return m_StartPosition;
                float elapsed = m_StartPosition + (Time.time - m_StartTime);
                return m_Loop && ClipLength > 0f ? elapsed % ClipLength : elapsed;
            }
            set
            {
                Refresh();
                m_StartPosition = value;
                m_StartTime = Time.time;
            }
        }

        public void Play()
        {
            Refresh();
            if (m_Clip == null)
                return;
            if (m_Playing)
                m_StartPosition = 0f;
            m_StartTime = Time.time;
            m_Playing = true;
            m_Paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// The stub ignores volumeScale, unlike Unity, which scales this clip's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
                m_OneShotEnd = Mathf.Max(m_OneShotEnd, Time.time + clip.length);
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_StartPosition = 0f;
            m_OneShotEnd = 0f;
        }

        public void Pause()
        {
            Refresh();
            if (!m_Playing || m_Paused)
                return;
            m_StartPosition = time;
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused)
                return;
            m_StartTime = Time.time;
            m_Paused = false;
        }
    }
}

// Stand-in for the Unity engine: AnimationState, one clip of an Animation component and how it plays.
using System;

namespace UnityEngine
{
    [Serializable]
    public sealed class AnimationState
    {
        [SerializeField]
        private string m_Name;

        [SerializeField]
        private AnimationClip m_Clip;

        [SerializeField]
        private float m_Speed = 1f;

        [SerializeField]
        private float m_Time;

        [SerializeField]
        private bool m_Enabled;

        public AnimationState()
        {
        }

        internal AnimationState(AnimationClip clip, string name)
        {
            m_Clip = clip;
            m_Name = name;
        }

        public string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public AnimationClip clip => m_Clip;

        public float length => m_Clip != null ? m_Clip.length : 0f;

        /// <summary>
        /// time changes only when it is set or when Animation.Play or Stop resets it, and speed is
        /// only stored, unlike Unity, where time advances each frame at speed.
        /// </summary>
        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? m_Time / length : 0f; }
            set { m_Time = value * length; }
        }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }
}

// Stand-in for the Unity engine: AnimationClip (its length and events are kept; nothing is animated).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        // No curves exist here, so every clip lasts a placeholder second.
        [SerializeField]
        private float m_Length = 1f;

        private List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length => m_Length;

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events = new List<AnimationEvent>(value); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            m_Events.Add(evt);
        }

        // No curves are applied here.
        public void SampleAnimation(GameObject go, float time)
        {
        }
    }
}

// Stand-in for the Unity engine: the legacy Animation component (keeps which clip plays; runs no clips).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField]
        private AnimationClip m_Animation;

        [SerializeField]
        private List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip
        {
            get { return m_Animation; }
            set
            {
                m_Animation = value;
                if (value != null && this[value.name] == null)
                    AddClip(value, value.name);
            }
        }

        // A state plays from Play until Stop or until another state is played.
        public bool isPlaying => m_States.Exists(s => s.enabled);

        public AnimationState this[string name] => m_States.Find(s => s.name == name);

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState state = this[newName];
            if (state != null)
                m_States.Remove(state);
            m_States.Add(new AnimationState(clip, newName));
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state != null ? state.clip : null;
        }

        public bool Play()
        {
            return m_Animation != null && Play(m_Animation.name);
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in m_States)
                other.enabled = false;
            state.time = 0f;
            state.enabled = true;
            return true;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        /// <summary>
        /// The stub ignores fadeLength and switches at once, unlike Unity, which blends the two
        /// states over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        // Nothing ends here on its own, so a queued state starts only when nothing plays.
        public AnimationState CrossFadeQueued(string animation)
        {
            return CrossFadeQueued(animation, 0.3f);
        }

        public AnimationState CrossFadeQueued(string animation, float fadeLength)
        {
            if (!isPlaying)
                Play(animation);
            return this[animation];
        }

        public void Stop()
        {
            foreach (AnimationState state in m_States)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        public IEnumerator GetEnumerator() => m_States.GetEnumerator();
    }
}

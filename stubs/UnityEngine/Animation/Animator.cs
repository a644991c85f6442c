// Stand-in for the Unity engine: Animator (keeps its parameters and the state it was told to play; runs no clips).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField]
        private RuntimeAnimatorController m_Controller;

        [SerializeField]
        private float m_Speed = 1f;

        // Parameters and states live at run time only, as the engine's do.
        [NonSerialized]
        private Dictionary<string, object> m_Parameters;

        [NonSerialized]
        private Dictionary<int, string> m_States;

        private Dictionary<string, object> Parameters => m_Parameters ?? (m_Parameters = new Dictionary<string, object>());

        private Dictionary<int, string> States => m_States ?? (m_States = new Dictionary<int, string>());

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public bool isInitialized => m_Controller != null && isActiveAndEnabled;

        /// <summary>
        /// The trigger stays true until ResetTrigger because nothing consumes it as a Unity
        /// transition would, and any name is accepted, where Unity warns about parameters the
        /// controller does not define.
        /// </summary>
        public void SetTrigger(string name) => Parameters[name] = true;

        public void ResetTrigger(string name) => Parameters[name] = false;

        public void SetBool(string name, bool value) => Parameters[name] = value;

        public bool GetBool(string name) => Parameters.TryGetValue(name, out object v) && v is bool b && b;

        public void SetInteger(string name, int value) => Parameters[name] = value;

        public int GetInteger(string name) => Parameters.TryGetValue(name, out object v) && v is int i ? i : 0;

        public void SetFloat(string name, float value) => Parameters[name] = value;

        public float GetFloat(string name) => Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        /// <summary>
        /// The stub ignores normalizedTime, unlike Unity, which starts the state at that point of
        /// its length.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            States[layer < 0 ? 0 : layer] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            States.TryGetValue(layerIndex, out string name);
            return new AnimatorStateInfo(name);
        }
    }
}

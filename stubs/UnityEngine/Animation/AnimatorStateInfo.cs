// Stand-in for the Unity engine: AnimatorStateInfo, the state an Animator layer is in.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string m_Name;

        internal AnimatorStateInfo(string name)
        {
            m_Name = name;
        }

        public float normalizedTime => 0f;

        public bool IsName(string name) => m_Name != null && m_Name == name;
    }
}

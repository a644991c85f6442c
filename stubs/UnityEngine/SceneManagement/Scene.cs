// Stand-in for the Unity engine: UnityEngine.SceneManagement.Scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;

        public string name => m_Name;

        public bool isLoaded => m_Name != null;

        public bool IsValid() => m_Name != null;

        /// <summary>
        /// By name; Unity compares handles, so same-named copies differ.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) => a.m_Name == b.m_Name;
        public static bool operator !=(Scene a, Scene b) => a.m_Name != b.m_Name;
        public override bool Equals(object obj) => obj is Scene s && s == this;
        public override int GetHashCode() => m_Name == null ? 0 : m_Name.GetHashCode();
    }
}

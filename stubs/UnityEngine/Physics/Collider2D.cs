// Stand-in for the Unity engine: Collider2D, the base of the 2D colliders (settings kept; no physics world).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField]
        private bool m_IsTrigger;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }
    }
}

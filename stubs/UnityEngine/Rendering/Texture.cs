// Stand-in for the Unity engine: Texture, the base of the texture assets (a size only).
namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField]
        protected int m_Width;

        [SerializeField]
        protected int m_Height;

        [SerializeField]
        private TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;

        public virtual int width => m_Width;

        public virtual int height => m_Height;

        public TextureWrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }
    }
}

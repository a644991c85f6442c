// Stand-in for the Unity engine: Material, a shader with its properties (kept, nothing drawn).
namespace UnityEngine
{
    public class Material : Object
    {
        [SerializeField]
        private Shader m_Shader;

        [SerializeField]
        private Color m_Color = Color.white;

        [SerializeField]
        private Texture m_MainTexture;

        public Material()
        {
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Color = source.m_Color;
            m_MainTexture = source.m_MainTexture;
            name = source.name;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        /// <summary>
        /// Kept for any shader; Unity logs an error when the shader has no color property.
        /// </summary>
        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Texture mainTexture
        {
            get { return m_MainTexture; }
            set { m_MainTexture = value; }
        }
    }
}

// Stand-in for the Unity engine: Texture2D, a pixel grid in memory (nothing is uploaded or drawn).
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        [SerializeField]
        private Color[] m_Pixels;

        public Texture2D() : this(1, 1)
        {
        }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        public Color[] GetPixels() => (Color[])m_Pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors.Length < m_Width * m_Height)
                throw new UnityException("SetPixels: array is too small");
            System.Array.Copy(colors, m_Pixels, m_Width * m_Height);
        }

        public void Apply()
        {
        }
    }
}

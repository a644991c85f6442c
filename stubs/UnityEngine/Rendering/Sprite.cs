// Stand-in for the Unity engine: Sprite, a named region of a texture (a blank placeholder unless made from one).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField]
        private Texture2D m_Texture;

        [SerializeField]
        private Rect m_Rect;

        [SerializeField]
        private Vector2 m_Pivot;

        [SerializeField]
        private float m_PixelsPerUnit = 100f;

        public Texture2D texture => m_Texture;

        public Rect rect => m_Rect;

        public Vector2 pivot => m_Pivot;

        public float pixelsPerUnit => m_PixelsPerUnit;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                m_PixelsPerUnit = pixelsPerUnit,
            };
        }
    }
}

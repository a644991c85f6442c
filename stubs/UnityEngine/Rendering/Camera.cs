// Stand-in for the Unity engine: Camera (nothing is rendered; its projections are plain math).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Starts orthographic here; a camera Unity adds starts in perspective.
        /// </summary>
        [SerializeField]
        private bool m_Orthographic = true;

        [SerializeField]
        private float m_OrthographicSize = 5f;

        [SerializeField]
        private float m_FieldOfView = 60f;

        [SerializeField]
        private float m_NearClipPlane = 0.3f;

        [SerializeField]
        private float m_FarClipPlane = 1000f;

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        /// <summary>
        /// Always the whole screen; Unity's pixelWidth and pixelHeight follow the camera's viewport
        /// rect, which this stub lacks.
        /// </summary>
        public int pixelWidth => Screen.width;

        public int pixelHeight => Screen.height;

        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

        // Half the view's width and height at camera distance z (camera space).
        private Vector2 HalfExtents(float z)
        {
            if (m_Orthographic)
                return new Vector2(m_OrthographicSize * aspect, m_OrthographicSize);
            float halfHeight = z * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            float vx = half.x == 0f ? 0.5f : (local.x / half.x + 1f) * 0.5f;
            float vy = half.y == 0f ? 0.5f : (local.y / half.y + 1f) * 0.5f;
            return new Vector3(vx, vy, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            Vector3 local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(pixelWidth == 0 ? 0f : position.x / pixelWidth, pixelHeight == 0 ? 0f : position.y / pixelHeight, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, m_FarClipPlane));
            return new Ray(near, far - near);
        }
    }
}

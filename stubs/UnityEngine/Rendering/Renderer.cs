// Stand-in for the Unity engine: Renderer, the base of the renderers (settings kept, nothing drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        [SerializeField]
        private Material[] m_Materials = new Material[1];

        [SerializeField]
        private string m_SortingLayerName = "Default";

        [SerializeField]
        private int m_SortingLayerID;

        [SerializeField]
        private int m_SortingOrder;

        private bool m_MaterialInstanced;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                    m_Materials = new Material[1];
                m_Materials[0] = value;
                m_MaterialInstanced = false;
            }
        }

        // The first use gives this renderer a copy of its shared material, as the engine does.
        public Material material
        {
            get
            {
                if (!m_MaterialInstanced && sharedMaterial != null)
                {
                    Material copy = new Material(sharedMaterial);
                    copy.name = sharedMaterial.name + " (Instance)";
                    m_Materials[0] = copy;
                    m_MaterialInstanced = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingLayerID
        {
            get { return m_SortingLayerID; }
            set { m_SortingLayerID = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        // No mesh is measured here: a unit box around the object.
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
}

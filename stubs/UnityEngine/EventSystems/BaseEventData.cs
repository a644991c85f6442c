// Stand-in for the Unity engine: BaseEventData, the data of a UI event.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;
        private bool m_Used;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public bool used => m_Used;

        public void Use()
        {
            m_Used = true;
        }

        public GameObject selectedObject
        {
            // With no event system this reads null and ignores set; Unity would throw.
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set
            {
                if (m_EventSystem != null)
                    m_EventSystem.SetSelectedGameObject(value, this);
            }
        }
    }
}

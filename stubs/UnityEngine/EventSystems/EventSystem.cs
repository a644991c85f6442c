// Stand-in for the Unity engine: EventSystem, which keeps the current selection.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;

        // The first enabled event system.
        public static EventSystem current => s_EventSystems.Count > 0 ? s_EventSystems[0] : null;

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        public bool alreadySelecting => m_SelectionGuard;

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        // The old selection gets OnDeselect and the new one OnSelect.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A nested call returns silently here; Unity's EventSystem logs an error before
            // ignoring it.
            if (m_SelectionGuard || selected == m_CurrentSelected)
                return;

            m_SelectionGuard = true;
            if (m_CurrentSelected != null)
            {
                // Calls every matching component, even disabled ones; Unity sends only to active,
                // enabled behaviours.
                foreach (IDeselectHandler handler in m_CurrentSelected.GetComponents<IDeselectHandler>())
                    handler.OnDeselect(pointer);
            }
            m_CurrentSelected = selected;
            if (m_CurrentSelected != null)
            {
                foreach (ISelectHandler handler in m_CurrentSelected.GetComponents<ISelectHandler>())
                    handler.OnSelect(pointer);
            }
            m_SelectionGuard = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }
    }
}

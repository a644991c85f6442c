// Stand-in for the Unity engine: ToggleGroup, which keeps at most one of its toggles on.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ToggleGroup, this stub never turns a toggle on when enabled to meet the
    /// no-switch-off rule. Its NotifyToggleOn always sends the other toggles' callbacks.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField]
        private bool m_AllowSwitchOff;

        // Filled at run time by the toggles as they are enabled; never copied to a clone.
        [NonSerialized]
        private List<Toggle> m_Toggles;

        private List<Toggle> Toggles => m_Toggles ?? (m_Toggles = new List<Toggle>());

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        private void ValidateToggleIsInGroup(Toggle toggle)
        {
            if (toggle == null || !Toggles.Contains(toggle))
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
        }

        public void NotifyToggleOn(Toggle toggle)
        {
            ValidateToggleIsInGroup(toggle);
            foreach (Toggle other in Toggles.ToArray())
            {
                if (other == toggle)
                    continue;
                other.isOn = false;
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            Toggles.Remove(toggle);
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!Toggles.Contains(toggle))
                Toggles.Add(toggle);
        }

        public bool AnyTogglesOn() => Toggles.Find(x => x.isOn) != null;

        public void SetAllTogglesOff()
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle toggle in Toggles.ToArray())
                toggle.isOn = false;
            m_AllowSwitchOff = oldAllowSwitchOff;
        }
    }
}

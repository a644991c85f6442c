/*
 * While the ad boost multiplier is exactly 1, this turns on the DCToggle's call to action. It
 * subscribes to changes while enabled, unsubscribes on disable, and refreshes immediately on
 * enable.
 */
using UnityEngine;

public class MultiplierButtonCTA : MonoBehaviour
{
	DCToggle m_toggle;

	void OnEnable()
	{
		m_toggle = GetComponent<DCToggle>();

		AdBoostManager.Instance.onMultiplierChanged += this.OnMultiplierChanged;

		OnMultiplierChanged();
	}

	void OnDisable()
	{
		AdBoostManager.Instance.onMultiplierChanged -= this.OnMultiplierChanged;
	}

	void OnMultiplierChanged()
	{
		if (m_toggle != null)
		{
			m_toggle.CallToActionEnabled = AdBoostManager.Instance.CurrentMultiplier == 1;
		}
	}

}

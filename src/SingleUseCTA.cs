/*
 * Turns off CallToActionEnabled on a sibling DCButton or DCToggle after it is first clicked or
 * changed.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class SingleUseCTA : MonoBehaviour
{
	private DCButton m_button;
	private DCToggle m_toggle;

	/// <summary>
	/// Components are looked up and listeners added on each enable and removed on disable, so
	/// listeners do not pile up across enable cycles.
	/// </summary>
	private void OnEnable()
	{
		m_button = GetComponent<DCButton>();
		m_toggle = GetComponent<DCToggle>();

		if(m_button != null)
		{
			m_button.onClick.AddListener(OnClicked);
		}

		if(m_toggle != null)
		{
			m_toggle.onValueChanged.AddListener(OnValueChanged);
		}
	}

	private void OnDisable()
	{
		if(m_button != null)
		{
			m_button.onClick.RemoveListener(OnClicked);
		}

		if(m_toggle != null)
		{
			m_toggle.onValueChanged.RemoveListener(OnValueChanged);
		}
	}

	private void OnClicked()
	{
		// The flag is written only while it is still set, so later clicks change nothing.
		if(m_button && m_button.CallToActionEnabled)
		{
			m_button.CallToActionEnabled = false;
		}
	}

	private void OnValueChanged(bool on)
	{
		if(m_toggle && m_toggle.CallToActionEnabled)
		{
			m_toggle.CallToActionEnabled = false;
		}
	}
}

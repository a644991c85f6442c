/*
 * Returns the game to its home view by clicking every popup toggle that is on, which closes it,
 * and by scrolling each casino's list back to the top. The scroll rects are collected once in
 * Start, from the controllers present at that moment.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class HomeButton : MonoBehaviour
{
	private List<SproingyScrollRect> scrolls;

	void Start()
	{
		scrolls = new List<SproingyScrollRect>();
		foreach( var controller in CasinoManager.Instance.casinoControllers )
		{
			var scroll = controller.GetComponentInChildren<SproingyScrollRect>(true);
			if( scroll != null )
				scrolls.Add(scroll);
		}
	}

	public void OnHomePressed()
	{
		// close all open popups
		var popups = ClickerGameController.Instance._clickerUIController.Buttons;
		for (int i = 0; i < popups.Count; i++)
		{
			// Only toggles that are on get a synthetic pointer click, so a closed popup is not
			// opened by mistake.
			if (popups[i].Button.isOn)
				popups[i].Button.OnPointerClick(new PointerEventData(EventSystem.current));
		}

		// reset all the lists to the top
		foreach( var scroll in scrolls )
		{
			scroll.verticalNormalizedPosition = 1f;
		}
	}
}

/*
 * Queues every apocalypse template of the "Investors" popup on a Preloader component added to this
 * object, then calls Load. If that popup is not found, nothing is added or loaded.
 */
using UnityEngine;

[RequireComponent(typeof(PopupManager))]
public class DoomsdayScreenPreloader : MonoBehaviour
{
	// Use this for initialization
	private void Awake()
	{
		var popup = this.GetComponent<PopupManager>().Get("Investors");
		if (popup != null)
		{
			var preloader = this.gameObject.AddComponent<Preloader>();
			var doomsdayScreen = popup.GetComponent<DoomsdayScreenController>();
			
			for (int i = 0; i < doomsdayScreen.ApocalypseTemplates.Length; i++)
			{
				preloader.Add(doomsdayScreen.ApocalypseTemplates[i]);
			}
			
			preloader.Load();
		}
	}
}

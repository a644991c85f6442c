/*
 * Holds references to a language button label and popup list, and its handlers do nothing when
 * called.
 */
using UnityEngine;

public class ClickerDebug : MonoBehaviour 
{
	public UILabel languageButtonLabel;
	public UIPopupList langaugePopupList;
	
	private bool _firstLoad = true;

	// Use this for initialization
	void Start () 
	{
	}

	public void OnLanguagePopupListChange()
	{
	}

	void SetLanguage(string prefix)
	{
	}
}

/*
 * Swaps an Image between an on and an off sprite. It starts off, ChangeButtonState toggles it and
 * ForceOff turns it off, and each one redraws through Refresh. Without an assigned Image the state
 * does not change at all.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickerButtonColor : MonoBehaviour {
	
	private bool IsOn{ get; set;}
	public Image ButtonSprite;
	public Sprite OnSprite;
	public Sprite OffSprite;
	
	// Use this for initialization
	void Start () {
		IsOn = false;
		Refresh();
	}
	
	public void ChangeButtonState()
	{
		if(ButtonSprite != null)
		{
			IsOn = !IsOn;
			Refresh();
		}	
	}
	
	public void ForceOff() {
		if(ButtonSprite != null) {
			IsOn = false;
			Refresh();
		}
	}
	
	private void Refresh()
	{
		if(ButtonSprite != null)
		{
			ButtonSprite.sprite = IsOn ? OnSprite : OffSprite;
		}	
	}
}

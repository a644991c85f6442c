/*
 * Creates at most one popup under this transform from PopupTemplate, filled from Controller.
 * HidePopup starts the exit animation and drops the reference without destroying the popup, so
 * hidden popups stay as children until OnDisable destroys them.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomInfoPopupLocator : MonoBehaviour
{
	public GameObject			    PopupTemplate;
	public LevelupObjectController	Controller;

	public RoomInfoPopup	        Popup { get; set; }

	public void ShowPopup()
	{
		if (Popup == null)
		{
			GameObject gameobject = Instantiate(PopupTemplate);
			gameobject.transform.SetParent(this.transform, false);

			Popup = gameobject.GetComponent<RoomInfoPopup>();
			Popup.Show(Controller);
		}
	}

	public void HidePopup()
	{
		if (Popup != null)
		{
			Popup.Hide();
			Popup = null;
		}
	}

	private void OnDisable()
	{
		// Destroys every child, including popups already hidden, and clears Popup so that the next
		// ShowPopup creates a new one.
		var children = new List<GameObject>();

		for (var i = 0; i < transform.childCount; ++i)
		{
			children.Add(transform.GetChild(i).gameObject);
		}

		for (var i = 0; i < children.Count; ++i)
		{
			Destroy(children[i]);
		}

		Popup = null;
	}
}

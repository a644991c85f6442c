/*
 * Starts a MusicManager track either on enable or when ButtonPress is called, as TriggerEvent
 * selects, passing Continue as continuePrevious.
 */
using UnityEngine;

public class MusicTrigger : MonoBehaviour {

	public MusicTrackType Track;
	public enum Trigger { OnEnable, OnButtonPressed };
	public Trigger TriggerEvent;
	public bool Continue;

	private void OnEnable() {
		if (TriggerEvent == Trigger.OnEnable) {
			DoAction();
		}
	}

	public void ButtonPress() {
		if (TriggerEvent == Trigger.OnButtonPressed) {
			DoAction();
		}
	}

	private void DoAction() {
		MusicManager instance = MusicManager.Instance;
		// Does nothing when no MusicManager is found.
		if (instance != null) {
			instance.PlayMusic(Track, Continue);
		}
	}
}

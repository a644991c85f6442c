using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Used for toggling the application sound effects or music
/// </summary>
[RequireComponent(typeof(Toggle))]
public class AudioToggle : MonoBehaviour {

	public enum AudioSelection
	{
		Sound = 0,
		Music = 1
	};

	public AudioSelection Audio;

	void OnEnable()
	{
		bool on = false;
		if(Audio == AudioSelection.Sound)
			on = SoundManager.Instance.IsSoundEnabled();
		if(Audio == AudioSelection.Music)
			on = MusicManager.Instance.IsMusicEnabled();

		var toggle = GetComponent<Toggle>();
		// Set before the listener is added so the initial value does not flip the setting.
		toggle.isOn = on;
		// The listener is removed in OnDisable, so repeated enables never stack it.
		toggle.onValueChanged.AddListener(Toggle);

		// Let this element give up focus, that way we can trigger it again to restore back to focus and
		// have the settings HUD (or other container) allow the element to perform navigation.
		toggle.OnDeselect(new BaseEventData(EventSystem.current));
	}

	void OnDisable()
	{
		var toggle = GetComponent<Toggle>();
		toggle.onValueChanged.RemoveListener(Toggle);
	}

	void Update()
	{
		if (Audio == AudioSelection.Music)
		{
			Toggle toggle = GetComponent<Toggle>();
			if (toggle != null)
			{
				// Music can't be toggled while device music has paused the game's music.
				toggle.interactable = !MusicManager.Instance.PausedForDeviceMusic;
			}
		}
	}

	/// <summary>
	/// The value passed in is ignored; each change flips the stored setting, so it has to start in
	/// sync with the toggle.
	/// </summary>
	public void Toggle( bool on )
	{
		if(Audio == AudioSelection.Sound)
			SoundManager.Instance.ToggleSoundSetting();
		if(Audio == AudioSelection.Music)
			MusicManager.Instance.ToggleMusicSetting();
	}
}

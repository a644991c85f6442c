/*
 * Owns one AudioSource and AudioPlayingEvent per track type, ticks each every frame, and keeps a
 * single current event. Starting another track stops the current one, fading it if it has a
 * fade-out, unless the current one must play until finished. The three main themes rotate: once
 * the current one reaches its fade-out window PlayMainTheme moves to the next, and a theme that
 * runs out restarts the rotation. The fade-out handler picks what follows a post track by game
 * state. Mute comes from a PlayerPrefs setting applied to every source.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour {

	public AudioMixerGroup MixerGroup;
	[Header("MUSIC LIST")]
	[Space(5f)]
	public MusicList MusicList; 

	/// <summary>
	/// The dictionary drives Update, the main-theme list is indexed 0 to 2 by m_mainThemeTrack, and
	/// the source list is used for muting.
	/// </summary>
	private Dictionary<MusicTrackType, AudioPlayingEvent> m_musicDictionary = new Dictionary<MusicTrackType, AudioPlayingEvent>();
	private List<AudioPlayingEvent> m_mainThemeTracks = new List<AudioPlayingEvent>();
	private List<AudioSource> m_audioSources = new List<AudioSource>();
	private int m_mainThemeTrack = 0;
	private AudioPlayingEvent m_currentPlayingEvent;

	private static MusicManager _instance;

	public bool PausedForDeviceMusic { get; set; }

	public static MusicManager Instance {
		get {
			if (_instance == null) {
				// Looked up lazily; stays null if no MusicManager exists in the scene.
				_instance = FindObjectOfType<MusicManager>();
			}
			return _instance;
		}
	}

	void Start() {
		// Static events, so these handlers hear every AudioPlayingEvent; they are removed in
		// OnDestroy.
		AudioPlayingEvent.AudioClipFadingOut += OnAudioPlayingEventFadeOutStarted;
		AudioPlayingEvent.AudioClipFinished += OnAudioPlayingEventEnded;

		// The order of AddMainMusic calls sets main-theme indices 0 to 2; Dictionary.Add throws on
		// a repeated track type.
		AddMainMusic(MusicTrackType.Main0, CreatePlayingEvent(MusicTrackType.Main0, MusicList.Main0));
		AddMainMusic(MusicTrackType.Main1, CreatePlayingEvent(MusicTrackType.Main1, MusicList.Main1));
		AddMainMusic(MusicTrackType.Main2, CreatePlayingEvent(MusicTrackType.Main2, MusicList.Main2));
		AddMusic(MusicTrackType.Button, CreatePlayingEvent(MusicTrackType.Button, MusicList.Button));
		AddMusic(MusicTrackType.ButtonPost, CreatePlayingEvent(MusicTrackType.ButtonPost, MusicList.ButtonPost));
		AddMusic(MusicTrackType.Wheel, CreatePlayingEvent(MusicTrackType.Wheel, MusicList.Wheel));
		AddMusic(MusicTrackType.WheelPost, CreatePlayingEvent(MusicTrackType.WheelPost, MusicList.WheelPost));

		// Mute state is applied before the first theme starts.
		RestoreMusicSetting();
		PlayMainTheme();
	}

	void OnDestroy() {
		AudioPlayingEvent.AudioClipFadingOut -= OnAudioPlayingEventFadeOutStarted;
		AudioPlayingEvent.AudioClipFinished -= OnAudioPlayingEventEnded;
	}

	void Update() {
		foreach(KeyValuePair<MusicTrackType, AudioPlayingEvent> kvp in m_musicDictionary) {
			kvp.Value.Update();
		}
	}

	public void PlayMusic(MusicTrackType trackType, bool continuePrevious = false, bool mustPlayUntilFinished = false) {
		// A must-play-until-finished track blocks every change until it stops or reaches its
		// fade-out window.
		if (m_currentPlayingEvent != null && m_currentPlayingEvent.MustPlayTillFinished) {
			return;
		}

		if (m_musicDictionary.ContainsKey(trackType)) {
			if (m_currentPlayingEvent != null) {
				// Requesting the current track replays or continues it rather than stopping it.
				if (m_currentPlayingEvent == m_musicDictionary[trackType]) {
					m_musicDictionary[trackType].Play(continuePrevious, mustPlayUntilFinished);
					return;
				}

				// Stop may only begin a fade-out, so the old and new tracks can overlap.
				m_currentPlayingEvent.Stop();
			}

			m_currentPlayingEvent = m_musicDictionary[trackType];
			m_currentPlayingEvent.Play(continuePrevious, mustPlayUntilFinished);
		}
		else {
			Debug.LogError(trackType + " does not exist.", gameObject);
		}
	}

	public void PlayMainTheme(bool continuePrevious = false, bool mustPlayUntilFinished = false) {
		if (m_currentPlayingEvent != null && m_currentPlayingEvent.MustPlayTillFinished) {
			return;
		}

		AudioPlayingEvent currentMainTheme = m_mainThemeTracks[m_mainThemeTrack];

		// EndTime stays 0 until the theme has been played once; with EndTime 120 and FadeLength 4,
		// PlayTime 116 or more moves to the next theme.
		if (currentMainTheme.EndTime != 0.0f && currentMainTheme.PlayTime >= currentMainTheme.EndTime - currentMainTheme.FadeLength) {
			AudioPlayingEvent nextTrack = IncrementMainTheme();

			bool isAlreadyPlaying = false;
			// Starts the new theme, stops the other two, and notes whether the current event is
			// one of the main themes.
			for (int i = 0; i < m_mainThemeTracks.Count; i++) {
				if (i == m_mainThemeTrack) {
					m_mainThemeTracks[i].Play();
				}
				else {
					m_mainThemeTracks[i].Stop();
				}

				isAlreadyPlaying |= m_currentPlayingEvent != null && m_currentPlayingEvent == m_mainThemeTracks[i];
			}

			// A non-main current track is stopped separately.
			if (m_currentPlayingEvent != null && !isAlreadyPlaying) {
				m_currentPlayingEvent.Stop();
			}

			m_currentPlayingEvent = nextTrack;
			return;
		}

		if (m_currentPlayingEvent != null && m_currentPlayingEvent == currentMainTheme) {
			currentMainTheme.Play(continuePrevious, mustPlayUntilFinished);
			return;
		}

		if (m_currentPlayingEvent != null) {
			m_currentPlayingEvent.Stop();
		}

		m_currentPlayingEvent = currentMainTheme;
		m_currentPlayingEvent.Play(continuePrevious, mustPlayUntilFinished);
	}

	public void StopMusic(bool immediate = false) {
		if (m_currentPlayingEvent != null) {
			m_currentPlayingEvent.Stop(immediate);
		}
	}

	public void PauseMusicForDeviceMusic(bool pause) {
		// Only recorded here; unpausing applies the saved setting rather than an earlier mute.
		PausedForDeviceMusic = pause;

		if (pause) {
			MuteMusic();
		}
		else {
			RestoreMusicSetting();
		}
	}

	public bool IsCurrentlyPlaying(MusicTrackType track) {
		if (m_musicDictionary.ContainsKey(track)) {
			return m_currentPlayingEvent != null && m_currentPlayingEvent.TrackType == track && m_currentPlayingEvent.IsPlaying;
		}

		return false;
	}

	public AudioPlayingEvent IncrementMainTheme() {
		m_mainThemeTrack++;
		// The wrap assumes exactly three main themes.
		if (m_mainThemeTrack > 2) {
			m_mainThemeTrack = 0;
		}

		return m_mainThemeTracks[m_mainThemeTrack];
	}

	public void DecrementMainTheme() {
		m_mainThemeTrack--;
		if (m_mainThemeTrack < 0) {
			m_mainThemeTrack = 2;
		}

		// Unlike IncrementMainTheme, this plays the new theme at once.
		PlayMainTheme();
	}

	private void AddMainMusic(MusicTrackType trackType, AudioPlayingEvent playingEvent) {
		m_mainThemeTracks.Add(playingEvent);
		m_musicDictionary.Add(trackType, playingEvent);
		m_audioSources.Add(playingEvent.Source);
	}

	private void AddMusic(MusicTrackType trackType, AudioPlayingEvent playingEvent) {
		m_musicDictionary.Add(trackType, playingEvent);
		m_audioSources.Add(playingEvent.Source);
	}

	public AudioPlayingEvent CreatePlayingEvent(MusicTrackType trackType, AudioEvent audioEvent) {
		// Each track gets its own AudioSource on this GameObject.
		AudioSource source = gameObject.AddComponent<AudioSource>();
		if (MixerGroup != null) {
			source.outputAudioMixerGroup = MixerGroup;
		}

		return new AudioPlayingEvent(audioEvent, source, trackType);
	}

	private void OnAudioPlayingEventFadeOutStarted(AudioPlayingEvent playingEvent) {
		ClickerGameController.GameState state = ClickerGameController.Instance.State;

		switch (playingEvent.TrackType) {
			// Button and Wheel fading out start nothing here.
			case MusicTrackType.Button: {
				break;
			}

			case MusicTrackType.ButtonPost: {
				// A post track hands over as it fades: Doomsday goes to Button, Wheel to Wheel,
				// any other state resumes the main theme.
				if (state == ClickerGameController.GameState.Doomsday) {
					PlayMusic(MusicTrackType.Button);
				}
				else if (state == ClickerGameController.GameState.Wheel) {
					PlayMusic(MusicTrackType.Wheel);
				}
				else {
					PlayMainTheme(true);
				}
				break;
			}

			case MusicTrackType.Wheel: {
				break;
			}

			case MusicTrackType.WheelPost: {
				if (state == ClickerGameController.GameState.Doomsday) {
					PlayMusic(MusicTrackType.Button);
				}
				else if (state == ClickerGameController.GameState.Wheel) {
					PlayMusic(MusicTrackType.Wheel);
				}
				else {
					PlayMainTheme(true);
				}
				break;
			}
		}
	}

	private void OnAudioPlayingEventEnded(AudioPlayingEvent playingEvent) {
		switch (playingEvent.TrackType) {
			// A main theme stopped past its end still has PlayTime beyond its fade window, so
			// PlayMainTheme moves to the next theme.
			case MusicTrackType.Main0:
			case MusicTrackType.Main1:
			case MusicTrackType.Main2:
				PlayMainTheme();
				break;
		}
	}

	// Helper functions for managing the music setting
	public bool IsMusicEnabled() {
		// Defaults to enabled when the key was never saved.
		return PlayerPrefs.GetInt("MusicSetting", 1) == 1;
	}

	public void ToggleMusicSetting() {
		bool setting = IsMusicEnabled();
		// Flips 1 and 0 and applies the result at once.
		PlayerPrefs.SetInt("MusicSetting", setting ? 0 : 1);
		RestoreMusicSetting();
	}
	
	public void MuteMusic() {
		// Leaves the stored setting alone, so RestoreMusicSetting undoes it.
		foreach (AudioSource source in m_audioSources) {
			source.mute = true;
		}
	}
	
	public void RestoreMusicSetting() {
		bool setting = IsMusicEnabled();

		foreach(AudioSource source in m_audioSources) {
			source.mute = !setting;
		}
	}
}

/*
 * Wraps one AudioSource playing one AudioEvent clip and tracks its play time and fade state,
 * advancing only when an owner calls Update each frame. Update, Play and Stop move between
 * Stopped, FadingIn, Playing and FadingOut. Volume, pitch and pan setters mark dirty flags and
 * push the values through UpdateChannels, where the output volume is the user volume times the
 * fade-curve value times the event's own volume. Two static events fire for every instance, so a
 * subscriber such as MusicManager hears about all of them. Nothing advances until Play is called,
 * since Update returns while Stopped.
 */
using UnityEngine;

public class AudioPlayingEvent {
	
	public static System.Action<AudioPlayingEvent> AudioClipFadingOut;
	public static System.Action<AudioPlayingEvent> AudioClipFinished;
	
	public float PlayTime { get; private set; }
	public float EndTime { get; private set; }

	private float m_fadeInLength;
	private float m_fadeOutLength;
	private bool m_stopAfterFade;
	private bool m_fadeOutInvoked;
	
	private float m_fadeInTimeElapsed;
	private float m_fadeOutTimeElapsed;
	
	private float m_fFadeVol = 1f;
	private float m_fPan;
	
	private bool m_volIsDirty = true;
	private bool m_pitchIsDirty = true;
	private bool m_panIsDirty = true;
	
	/// <summary>
	/// A null audioEvent leaves Event, the clip and both fade lengths unset; only Source and
	/// TrackType are stored.
	/// </summary>
	public AudioPlayingEvent(AudioEvent audioEvent, AudioSource source, MusicTrackType type) {
		if (audioEvent != null) {
			Event = audioEvent;
			if (Event.DoFadeIn) {
				m_fFadeVol = Event.FadeIn.Evaluate(0f);
				// The fade length is the time of the curve's last key, e.g. keys at 0 and 1.5 give
				// a 1.5 second fade.
				m_fadeInLength = Event.FadeIn.keys [Event.FadeIn.length - 1].time;
			}
			if (Event.DoFadeOut) {
				m_fadeOutLength = Event.FadeOut.keys [Event.FadeOut.length - 1].time;
			}
			source.clip = Event.Sample;
			source.loop = audioEvent.Loop;
		}
		Source = source;
		TrackType = type;
	}
	
	/// <summary>
	/// Returns only the fade-out length; MusicManager subtracts it from EndTime to find when the
	/// next main theme should take over.
	/// </summary>
	public float FadeLength {
		get {
			return m_fadeOutLength;
		}
	}

	public AudioEvent Event { get; private set; }
	public AudioSource Source { get; private set; }
	public MusicTrackType TrackType { get; set; }
	public bool MustPlayTillFinished { get; set; }

	private float m_fVolume = 1;
	public float Volume {
		get { return m_fVolume; }
		set {
			m_fVolume = value;
			m_volIsDirty = true;
			UpdateChannels();
		}
	}
	
	private float m_fPitch = 1f;
	public float Pitch {
		get { return m_fPitch; }
		set {
			m_fPitch = Mathf.Clamp(value, 0.0f, 2.0f);
			m_pitchIsDirty = true;
			UpdateChannels();
		}
	}
	
	public float Pan {
		get { return m_fPan; }
		set {
			m_fPan = Mathf.Clamp(value, -1.0f, 1.0f);
			m_panIsDirty = true;
			UpdateChannels();
		}
	}

	public enum PlayState {
		Stopped,
		Playing,
		FadingIn,
		FadingOut
	}
	
	private PlayState m_state = PlayState.Stopped;
	public PlayState State { 
		get { return m_state; }
		private set { m_state = value; }
	}
	
	public bool IsPlaying {
		// Relies on enum order: Stopped is first, so Playing, FadingIn and FadingOut all count as
		// playing.
		get { return m_state > PlayState.Stopped; }
	}

	public void Play(bool continuePrevious = false, bool mustPlayUntilFinished = false) {
		MustPlayTillFinished = mustPlayUntilFinished;
		m_fadeOutInvoked = false;
		
		// With continuePrevious, Playing or FadingIn is left alone, FadingOut keeps the source
		// position and fades back in, and Stopped seeks the source to the saved PlayTime.
		if (continuePrevious) {
			if (State == PlayState.Playing || State == PlayState.FadingIn) {
				return;
			}
			else if (State != PlayState.FadingOut) {
				Source.time = PlayTime;
			}
		}
		
		else {
			PlayTime = 0.0f;
			Source.time = 0;
		}
		
		EndTime = Source.clip.length;
		Source.loop = Event.Loop;
		// The source is only started when silent, so resuming from a fade-out does not restart the
		// clip.
		if (!Source.isPlaying) {
			Source.Play();
		}
		
		if (Event.DoFadeIn) {
			StartFadeIn();
		}
		else {
			State = PlayState.Playing;
		}
	}
	
	public void Stop(bool immediate = false) {
		if (!IsPlaying) {
			return;
		}
		
		if (immediate || !Event.DoFadeOut) {
			State = PlayState.Stopped;
			MustPlayTillFinished = false;
			Source.Stop();
			
			// AudioClipFinished is raised only when PlayTime has passed EndTime, i.e. when Update
			// ends a non-looping clip, not when a caller stops it early.
			if (PlayTime > EndTime && AudioClipFinished != null) {
				AudioClipFinished(this);
			}
		}
		else {
			StartFadeOut(true);
		}
	}

	public void Update() {
		
		if (!IsPlaying) {
			return;
		}

		// PlayTime counts Time.deltaTime rather than reading Source.time, except on a loop wrap.
		PlayTime += Time.deltaTime;
		
		if (PlayTime > EndTime) {
			
			if (!Event.Loop) {
				Stop(true);
			}
			else {
				// For a looping 30 s clip, PlayTime 30.02 is resynced to the source's wrapped
				// position, about 0.02.
				PlayTime = Source.time;
			}
		}
		
		if (State == PlayState.FadingIn) {
			m_fadeInTimeElapsed += Time.deltaTime;
			m_fFadeVol = Event.FadeIn.Evaluate(m_fadeInTimeElapsed);
			m_volIsDirty = true;
			
			// Once elapsed reaches the last key time the state becomes Playing and m_fFadeVol
			// keeps its last evaluated value.
			if (m_fadeInTimeElapsed >= m_fadeInLength) {
				State = PlayState.Playing;
			}
		}
				
		else if (State == PlayState.FadingOut) {
			m_fadeOutTimeElapsed += Time.deltaTime;
			m_fFadeVol = Event.FadeOut.Evaluate(m_fadeOutTimeElapsed);
			m_volIsDirty = true;
			
			if (m_fadeOutTimeElapsed >= m_fadeOutLength) {
				if (m_stopAfterFade) {
					Stop(true);
				}
				else {
					State = PlayState.Playing;
				}
			}
		}
		
		// Restarts the fade-in when PlayTime falls back under the fade-in length, as after a loop
		// wrap.
		if (Event.DoFadeIn && State != PlayState.FadingIn && State != PlayState.FadingOut && PlayTime < m_fadeInLength) {
			StartFadeIn();
		}
		
		// Entering the last m_fadeOutLength seconds raises AudioClipFadingOut once per Play and
		// releases MustPlayTillFinished; this does not itself start a fade-out.
		if (Event.DoFadeOut && PlayTime >= EndTime - m_fadeOutLength) {
			if (AudioClipFadingOut != null && !m_fadeOutInvoked) {
				m_fadeOutInvoked = true;
				MustPlayTillFinished = false;
				AudioClipFadingOut(this);	
			}
		}
		
		UpdateChannels();
	}
	
	private void StartFadeIn() {
		if (!Event.DoFadeIn) {
			return;
		}
		
		if (State == PlayState.Playing || State == PlayState.FadingOut) {
			// Starts the fade-in part way, at fade volume times length: volume 0.5 with a 2 s
			// fade-in starts at 1 s.
			m_fadeInTimeElapsed = m_fFadeVol * m_fadeInLength;
			State = PlayState.FadingIn;
		}
		else if (State == PlayState.Stopped) {
			m_fadeInTimeElapsed = 0;
			m_fFadeVol = Event.FadeIn.Evaluate(m_fadeInTimeElapsed);
			m_volIsDirty = true;
			UpdateChannels();
			State = PlayState.FadingIn;	
		}
	}
	
	private void StartFadeOut(bool stopAfterFade) {
		if (!Event.DoFadeOut) {
			return;
		}
		
		m_stopAfterFade = stopAfterFade;
		
		if (State == PlayState.Playing || State == PlayState.FadingIn) {
			// Starts the fade-out at length minus volume times length: volume 1 with a 2 s fade
			// starts at 0, volume 0.25 at 1.5 s.
			m_fadeOutTimeElapsed = m_fadeOutLength - (m_fFadeVol * m_fadeOutLength);
			State = PlayState.FadingOut;
			MustPlayTillFinished = false;
		}
	}
	
	private void UpdateChannels() {
		// Only dirty values are written to the source; all flags are cleared afterwards.
		if (m_volIsDirty) {
			Source.volume = m_fVolume * m_fFadeVol * Event.Volume;
		}
		
		if (m_pitchIsDirty) {
			Source.pitch = m_fPitch;
		}
		
		if (m_panIsDirty) {
			Source.panStereo = m_fPan;
		}		
		
		m_volIsDirty = false;
		m_pitchIsDirty = false;
		m_panIsDirty = false;
	}
}

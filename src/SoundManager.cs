using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects, each on a free AudioSource of this GameObject; a source is added when
/// every one is busy. Nothing plays while the sound setting is off.
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// One clip per ClickerSound, at the index of its value. A sound without a clip plays nothing.
    /// </summary>
    [Tooltip("Indices should match the ClickerSound enum order")]
    public AudioClip[] SoundClips;

    public AudioSource musicSource;

    private static SoundManager _instance;

    private List<AudioSource> m_sources = new List<AudioSource>();
    // The sound each source was last started for; a source started by PlaySound has no entry.
    private Dictionary<AudioSource, ClickerSound> m_sourceSounds = new Dictionary<AudioSource, ClickerSound>();

    /// <summary>
    /// Found lazily on first read. Returns null when the scene has no SoundManager.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Returns the source that plays the sound, or null while sound is off or the sound has no
    /// clip. stopOthers stops every other sound first; unique hands back the source already playing
    /// this sound instead of starting a second one.
    /// </summary>
    public AudioSource PlaySoundType(ClickerSound sound, float volume = 1f, bool stopOthers = false, bool unique = false, bool loop = false)
    {
        if (unique && IsSoundEnabled())
        {
            foreach (KeyValuePair<AudioSource, ClickerSound> pair in m_sourceSounds)
            {
                if (pair.Value == sound && pair.Key.isPlaying)
                {
                    return pair.Key;
                }
            }
        }

        AudioSource source = PlaySound(GetSoundClip(sound), volume, stopOthers, loop);
        if (source != null)
        {
            m_sourceSounds[source] = sound;
        }

        return source;
    }

    public AudioSource PlaySound(AudioClip clip, float volume, bool stopOthers = false, bool loop = false)
    {
        if (clip == null || !IsSoundEnabled())
        {
            return null;
        }

        if (stopOthers)
        {
            ClearSounds();
        }

        AudioSource source = m_sources.Find(s => !s.isPlaying);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            m_sources.Add(source);
        }

        m_sourceSounds.Remove(source);
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        // A caller may have changed the pitch of the source's last sound.
        source.pitch = 1f;
        source.Play();
        return source;
    }

    public AudioClip GetSoundClip(ClickerSound sound)
    {
        int index = (int)sound;
        return index < SoundClips.Length ? SoundClips[index] : null;
    }

    public void StopSound(ClickerSound sound)
    {
        foreach (KeyValuePair<AudioSource, ClickerSound> pair in m_sourceSounds)
        {
            if (pair.Value == sound)
            {
                pair.Key.Stop();
            }
        }
    }

    public void ClearSounds()
    {
        foreach (AudioSource source in m_sources)
        {
            source.Stop();
        }

        m_sourceSounds.Clear();
    }

    public bool IsSoundEnabled()
    {
        // A missing key counts as enabled. 1 means on, 0 means off.
        return PlayerPrefs.GetInt("SoundSetting", 1) == 1;
    }

    /// <summary>
    /// Sounds still playing, such as a looping alarm, are muted while the setting is off.
    /// </summary>
    public void ToggleSoundSetting()
    {
        bool setting = IsSoundEnabled();
        PlayerPrefs.SetInt("SoundSetting", setting ? 0 : 1);

        foreach (AudioSource source in m_sources)
        {
            source.mute = setting;
        }
    }
}

/*
 * On each click, if no voice line is still sounding, plays up to MaxNumRandomClips random clips
 * and then the set clips in order. After the last set clip all counters reset and the cycle
 * repeats.
 */
using System;
using UnityEngine;

[RequireComponent (typeof (CharacterBuilder))]
public class CharacterAudio : MonoBehaviour {

	public int MaxNumRandomClips;

	public Character Character { get { return GetComponent<CharacterBuilder>().Character; } }
	private int LastRandomClip { get; set; }
	private int RandomClipCount { get; set; }
	private int SetClipCount { get; set; }
	private AudioSource CurrentClip { get; set; }

	private void Awake() {
		ResetParameters();
	}
	
	public void OnClick() {
		if (Character != null) {
			if (CurrentClip == null || !CurrentClip.isPlaying) {
				// The random phase is also capped by the number of random clips.
				if (RandomClipCount < MaxNumRandomClips && RandomClipCount < Character.RandomVoiceClips.Length && Character.RandomVoiceClips.Length > 0) {
					// Integer Range excludes its maximum, so the jump is 1 to Length-1 and a clip
					// never repeats twice in a row; with 3 clips from index 0 the next is 1 or 2,
					// and with one clip it stays 0.
					int jump = UnityEngine.Random.Range(1, Character.RandomVoiceClips.Length);
					LastRandomClip = (LastRandomClip + jump) % Character.RandomVoiceClips.Length;
					Play(Character.RandomVoiceClips, LastRandomClip);

					RandomClipCount++;
				}
				else if (SetClipCount < Character.SetVoiceClips.Length) {
					Play(Character.SetVoiceClips, SetClipCount);
					SetClipCount++;

					if (SetClipCount >= Character.SetVoiceClips.Length) {
						ResetParameters();
					}
				}
			}
		}
	}

	private void Play(AudioClip[] clips, int index) {
		if (0 <= index && index < clips.Length) {
			// The returned source is kept so OnClick can wait until it stops.
			CurrentClip = SoundManager.Instance.PlaySound(clips[index], 0.08f);
		}
	}

	private void ResetParameters() {
		LastRandomClip = 0;
		RandomClipCount = 0;
		SetClipCount = 0;
	}
}

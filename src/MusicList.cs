/*
 * Serialisable set of the AudioEvents MusicManager turns into tracks: three main themes rotated in
 * order and four other themes.
 */
using UnityEngine;

[System.Serializable]
public class MusicList {
	
	[Header("MAIN THEMES")]
	public AudioEvent Main0;

	public AudioEvent Main1;

	public AudioEvent Main2;

	[Header("OTHER THEMES")]
	public AudioEvent Button;

	public AudioEvent ButtonPost;

	public AudioEvent Wheel;

	public AudioEvent WheelPost;
}

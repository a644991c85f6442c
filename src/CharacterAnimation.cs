/*
 * Plays a character's idle clip from a random offset, and an upgrade clip that crossfades back to
 * idle when requested or when the room's level rarity changes.
 */
using System;
using UnityEngine;

public class CharacterAnimation : MonoBehaviour {

	public Animation Animation;
	public AnimationClip DefaultClip;
	public AnimationClip UpgradeClip;

	private ClickerConstants.Rarity CurrentRarity { get; set; }

	/// <summary>
	/// Registers both clips by name on the Animation component, which the Play calls below look up.
	/// </summary>
	public void Initialise(Room room) {
		if (room != null) {
			room.RefreshRarity += RefreshRarity;
			CurrentRarity = room.GetComponent<LevelupObjectController>().CurrentGameLevel.rarity;
		}

		if (Animation != null) {
			Animation.AddClip(DefaultClip, DefaultClip.name);
			Animation.AddClip(UpgradeClip, UpgradeClip.name);
		}
	}

	private void OnEnable() {
		if (Animation != null) {
			Animation.Play(DefaultClip.name);
			RandomiseDefaultClip();
		}
	}

	public void Play() {
		if (Animation != null) {
			Animation.Play(UpgradeClip.name);
			Animation.CrossFadeQueued(DefaultClip.name);
			RandomiseDefaultClip();
		}
	}

	private void RefreshRarity(GameLevel level) {
		// Only an actual rarity change plays the upgrade clip.
		if (Animation != null && CurrentRarity != level.rarity) {
			CurrentRarity = level.rarity;
			Animation.Play(UpgradeClip.name);
			Animation.CrossFadeQueued(DefaultClip.name);
			RandomiseDefaultClip();
		}
	}

	private void RandomiseDefaultClip() {
		if (Animation != null) {
			var animState = Animation[DefaultClip.name];
			// Offsets the idle clip by a random amount of up to one second.
			animState.time = UnityEngine.Random.Range(0f, 1f);
		}
	}
}

/*
 * Asset holding a character's per-evolution definitions, evolution node flags, an animation and
 * two voice clip sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : ScriptableObject {

	[System.Serializable]
	public class EvoNode {
		public string Context;
		public bool ActiveOnNormal;
		public bool ActiveOnGasMask;
		public bool ActiveOnGlow;
		public bool ActiveOnGreenSkin;
		public bool ActiveOnAntenna;
		public bool ActiveOnNose;
		public bool ActiveOnArms;
	}

	/// <summary>
	/// Indexed by EvoState cast to int in CharacterBuilder, so entries must follow the enum order.
	/// </summary>
	public CharacterDefinition[] Definitions;
	public List<EvoNode> EvolutionData;
	public AnimationClip Animation;

	[Header("Audio")]
	public AudioClip[] RandomVoiceClips;
	public AudioClip[] SetVoiceClips;
}

/*
 * Toggles scene nodes per evolution state. Each EvoNode holds a GameObject and one flag per state,
 * and ApplyEvolutionState activates or deactivates every listed node by the flag for that state.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterEvolutionMappings : MonoBehaviour {
	
	/// <summary>
	/// Values are used as indices into Character.Definitions, so they must match that array's
	/// order.
	/// </summary>
	public enum EvoState {
		Normal = 0,
		GasMask = 1,
		Glow = 2,
		GreenSkin = 3,
		Antenna = 4,
		Nose = 5,
		Arms = 6
	};
	
	[System.Serializable]
	public class EvoNode {
		public GameObject Node;
		public string Context;
		public bool ActiveOnNormal;
		public bool ActiveOnGasMask;
		public bool ActiveOnGlow;
		public bool ActiveOnGreenSkin;
		public bool ActiveOnAntenna;
		public bool ActiveOnNose;
		public bool ActiveOnArms;

		/// <summary>
		/// A value outside the listed cases changes nothing.
		/// </summary>
		public void SetActive(EvoState state) {
			switch (state) {
				case EvoState.Normal: {
					Node.SetActive(ActiveOnNormal);
					break;
				}
				
				case EvoState.GasMask: {
					Node.SetActive(ActiveOnGasMask);
					break;
				}
				
				case EvoState.Glow: {
					Node.SetActive(ActiveOnGlow);
					break;
				}
				
				case EvoState.GreenSkin: {
					Node.SetActive(ActiveOnGreenSkin);
					break;
				}

				case EvoState.Antenna: {
					Node.SetActive(ActiveOnAntenna);
					break;
				}

				case EvoState.Nose: {
					Node.SetActive(ActiveOnNose);
					break;
				}

				case EvoState.Arms: {
					Node.SetActive(ActiveOnArms);
					break;
				}
			}
		}
	}
	
	public List<EvoNode> EvolutionNodes;
	
	public void ApplyEvolutionState(EvoState state) {
		for (int i = 0; i < EvolutionNodes.Count; i++) {
			EvolutionNodes[i].SetActive(state);
		}
	}
}

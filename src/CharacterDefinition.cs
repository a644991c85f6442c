using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asset listing, for one evolution state, the slash-separated rig paths to keep active.
/// </summary>
public class CharacterDefinition : ScriptableObject {
	
	public string Name;
	public CharacterEvolutionMappings.EvoState EvoState;
	public List<string> ActiveNodes;
}

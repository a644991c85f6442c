using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enables only the listed nodes under Root, then overlays glow copies of tagged sprites.
/// </summary>
public class CharacterBuilder : MonoBehaviour {
	public class Node {
		public string Name { get; set; }
		public List<Node> Children { get; set; }
		public GameObject Object { get; set; }
	}
	
	public const string CharacterRigAsset = "char_rig";
	public const string CharacterGlowableTag = "CharacterGlowable";
	public const string CharacterGlowTag = "CharacterGlow";

	public Character Character { get; private set; }
	public Transform Root;
	[Header("Glow Parameters")]
	public Material CharacterGlowMaterial;
	public string GlowSortingLayer;
	public int GlowSortingOrder;
	public float GlowOutlineSize = 0.2f;

	private List<GameObject> m_glowNodes = new List<GameObject>();

	public void Build(Character character, CharacterEvolutionMappings.EvoState evoState) {
		if (character != null) {
			Character = character;

			// The int value of evoState indexes Definitions. Out-of-range values throw.
			CharacterDefinition definition = character.Definitions[(int)evoState];
			Build(definition);
		}
	}

	public void Build(CharacterDefinition definition) {
		List<GameObject> activeNodes = GetActiveNodes(definition);
		DisableUnusedNodes(activeNodes, Root);

		ApplyGlow(definition.EvoState);
	}

	/// <summary>
	/// Paths are resolved relative to the last found node. A path outside the previous one walks up
	/// the ancestors until one has a child of that name. For "a/b", "a/b/c", "a/d", c is found
	/// under b and d is searched from b's parent upward.
	/// </summary>
	private List<GameObject> GetActiveNodes(CharacterDefinition definition) {
		List<GameObject> nodes = new List<GameObject>();
		Transform lastTransform = gameObject.transform;
		string lastContext = string.Empty;
		for (int i = 0; i < definition.ActiveNodes.Count; i++) {
			string node = definition.ActiveNodes[i];

			string childContext = GetChildContext(node);
			if (childContext == null) {
				// First transform in the list should be the root and ignored
				continue;
			}

			Transform found = null;
			if (string.IsNullOrEmpty(lastContext) || node.StartsWith(lastContext + "/")) {
				found = lastTransform.Find(childContext);
			}
			else {
				// Go up the tree until the transform matches the child context again
				for (Transform parent = lastTransform.parent; parent != null; parent = parent.parent) {
					found = parent.Find(childContext);
					if (found != null) {
						break;
					}
				}
			}

			// A node missing from the rig is skipped; the next path is resolved from the last found one.
			if (found != null) {
				lastTransform = found;
				lastContext = node;
				nodes.Add(lastTransform.gameObject);
			}
		}

		return nodes;
	}

	/// <summary>
	/// Returns the last segment, e.g. "a/b/c" gives "c". Returns null when the path has no slash.
	/// </summary>
	private string GetChildContext(string context) {
		int index = context.LastIndexOf('/');
		if (index == -1) {
			return null;
		}

		return context.Substring(index + 1);
	}

	/// <summary>
	/// Root always stays active. A disabled node's children are never visited, so a listed child
	/// under an unlisted parent stays hidden.
	/// </summary>
	private void DisableUnusedNodes(List<GameObject> activeNodes, Transform root) {
		GameObject rootObject = root.gameObject;
		if (activeNodes.Contains(rootObject) || root == Root) {
			rootObject.SetActive(true);
			for (int i = 0; i < root.childCount; i++) {
				DisableUnusedNodes(activeNodes, root.GetChild(i));
			}
		}
		else {
			rootObject.SetActive(false);
		}
	}

	/// <summary>
	/// Toggles nodes from CharacterEvolutionMappings instead of a definition. Without that
	/// component it changes nothing, glow included.
	/// </summary>
	public void BuildEvolution(CharacterEvolutionMappings.EvoState state) {
		CharacterEvolutionMappings mappings = GetComponent<CharacterEvolutionMappings>();
		if (mappings == null) {
			return;
		}

		mappings.ApplyEvolutionState(state);
		ApplyGlow(state);
	}

	private void ApplyGlow(CharacterEvolutionMappings.EvoState state) {
		// Destroy any existing glow nodes and clear the tracking list. Each is taken off its parent
		// first, as the destroy only happens at the frame's end and the new copies must not copy it.
		for (int i = 0; i < m_glowNodes.Count; i++) {
			m_glowNodes[i].transform.SetParent(null);
			ClickerHelpers.DestroyObject(m_glowNodes[i]);
		}

		m_glowNodes.Clear();
		
		// Now add the necessary glow overlay nodes
		switch (state) {
			// Normal and GasMask get no glow.
			case CharacterEvolutionMappings.EvoState.Glow:
			case CharacterEvolutionMappings.EvoState.GreenSkin:
			case CharacterEvolutionMappings.EvoState.Antenna:
			case CharacterEvolutionMappings.EvoState.Nose:
			case CharacterEvolutionMappings.EvoState.Arms:
				FindGlowableNodes(Root);
				break;
		}
	}

	private void FindGlowableNodes(Transform root) {
		if (!root.gameObject.activeSelf) {
			// Inactive nodes and their children get no glow
			return;
		}

		bool isGlowable = root.gameObject.CompareTag(CharacterGlowableTag);
		if (isGlowable) {
			// Clone the node, its children are ignored
			GameObject clone = (GameObject)Instantiate(root.gameObject);
			// Parented under the original with an identity local transform, so the copy overlays
			// it exactly and follows it.
			clone.transform.SetParent(root, false);
			clone.transform.localPosition = Vector3.zero;
			clone.transform.localScale = Vector3.one;
			clone.transform.localRotation = Quaternion.identity;
			// The glow tag lets FindGlowNodes find these copies.
			clone.tag = CharacterGlowTag;

			m_glowNodes.Add(clone);

			// Every glowable node must have a SpriteRenderer.
			SpriteRenderer renderer = clone.GetComponent<SpriteRenderer>();
			renderer.sharedMaterial = CharacterGlowMaterial;
			renderer.sortingLayerName = GlowSortingLayer;
			renderer.sortingOrder = GlowSortingOrder;

			// The new clone already counts as one child, so more than one means the original had
			// children of its own.
			if (root.childCount > 1) {
				Debug.LogWarning(string.Format("{0} is a glowable node with children. Children will be ignored.", root.gameObject.name));
			}
		}
		else {
			for (int i = 0; i < root.childCount; i++) {
				FindGlowableNodes(root.GetChild(i));
			}
		}
	}

	private void FindGlowNodes(Transform root) {
		if (root.gameObject.CompareTag(CharacterGlowTag)) {
			ClickerHelpers.DestroyObject(root.gameObject);
		}
		else {
			for (int i = 0; i < root.childCount; i++) {
				FindGlowNodes(root.GetChild(i));
			}
		}
	}
}

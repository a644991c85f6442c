/*
 * Holds two transforms, a foreground and a background, set in the inspector.
 */
using UnityEngine;

public class EnvironmentLayers : MonoBehaviour
{
	public Transform	Foreground;
	public Transform	Background;
}

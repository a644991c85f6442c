/*
 * Keeps only the overlay object at the given sector index and destroys all the others; an index
 * outside the array destroys every overlay.
 */
using UnityEngine;

public class EnvironmentOverlay : MonoBehaviour
{
	public GameObject[]		Overlays;

	public void Build(int sectorIndex)
	{
		for (int i = 0; i < Overlays.Length; ++i)
		{
			if (i != sectorIndex)
			{
				ClickerHelpers.DestroyObject(Overlays[i]);
			}
		}
	}
}

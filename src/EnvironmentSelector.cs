/*
 * Builds the environment for one sector. It takes a sector index from the root sector,
 * instantiates one overlay per room from OverlayTemplates and trims each overlay down to that
 * sector, then instantiates the background and one foreground per locator from the template pair
 * at that index. Initialise runs from Start and can be called again; each run first destroys the
 * overlays and layers it made before, so calls replace objects rather than stacking them.
 * OnDestroy, also reachable through the public Destroy, removes everything that was created.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnvironmentSelector : MonoBehaviour
{
	[System.Serializable]
	public class EnvironmentLayers
	{
		public GameObject		Background;
		public GameObject		Foreground;
	}

	/// <summary>
	/// Indexed by sector index; an index outside this array builds no background or foregrounds,
	/// although overlays are still built.
	/// </summary>
	public EnvironmentLayers[]		Templates;
	public Sector					RootNode;
    public Transform		        BackgroundLocator;
    public Transform[]	            ForegroundLocators;
    /// <summary>
    /// Matched to rooms by index; a null slot skips that room, and rooms beyond the array's length
    /// get no overlay.
    /// </summary>
    public GameObject[]             OverlayTemplates = new GameObject[10];

    public GameObject				Background	{ get; private set; }
    public GameObject[]				Foregrounds { get; private set; }
    public List<EnvironmentOverlay>	Overlays    { get; private set; }

    private bool                    Initialised { get; set; }

	// Use this for initialization
	private void Awake()
	{
        // Made here so teardown always finds a list; Initialise also creates it if it is still
        // null, which covers calls made before Awake.
        Overlays = new List<EnvironmentOverlay>();
	}

	// Use this for initialization
	private void Start()
	{
		Initialise();
	}

	private void OnDestroy()
	{
		ClickerHelpers.DestroyObject(Background);
        // Foregrounds stays null if Initialise never reached the layer step, which is why it is
        // checked.
        if (Foregrounds != null)
        {
            for (int i = 0; i < Foregrounds.Length; ++i)
            {
	            ClickerHelpers.DestroyObject(Foregrounds[i]);
            }
        }

        if (Overlays != null)
        {
            for (int i = 0; i < Overlays.Count; ++i)
            {
                if (Overlays[i] != null)
                {
	                ClickerHelpers.DestroyObject(Overlays[i].gameObject);
                }
            }

            Overlays.Clear();
        }
	}

    public void	Initialise()
    {
	    // With no templates nothing is built and Initialised stays false.
	    if (Templates != null && 0 < Templates.Length)
	    {
			// Stays 0 without a root node, so the first template pair is used and no overlays are
			// built.
			int	sectorIndex = 0;

            if (RootNode)
            {
	            // In play mode the index assigned by SectorManager is used; otherwise the root's
	            // sibling order is used, which gives the same number when every sibling is a
	            // Sector.
	            if (Application.isPlaying)
                {
		            sectorIndex = RootNode.SectorIndex;
   	            }
	            else
	            {
		            sectorIndex = RootNode.transform.GetSiblingIndex();
	            }

                if (Overlays == null)
                {
                    Overlays = new List<EnvironmentOverlay>();
                }

                // Overlays from an earlier call are destroyed first so that re-initialising
                // doesn't duplicate them.
                for (int i = 0; i < Overlays.Count; ++i)
                {
                    if (Overlays[i] != null)
                    {
	                    ClickerHelpers.DestroyObject(Overlays[i].gameObject);
                    }
                }

                Overlays.Clear();

                // overlays
                List<Room> rooms = RootNode.Builder.Rooms;
                for (int i = 0; i < rooms.Count && i < OverlayTemplates.Length; ++i)
                {
                    if (OverlayTemplates[i] != null)
                    {
                        Transform          locator = rooms[i].EnvironmentOverlay;
                        // Each overlay template must carry an EnvironmentOverlay component,
                        // because Build is then called on it to keep only this sector's child.
                        GameObject     overlay = GameObject.Instantiate(OverlayTemplates[i]);
                        overlay.transform.SetParent(locator, false);

                        EnvironmentOverlay   comp = overlay.GetComponent<EnvironmentOverlay>();
                        Overlays.Add(comp);
                        comp.Build(sectorIndex);
                    }
                }
            }
            
            // For example, with 3 templates a sector index of 3 skips both the background and the
            // foregrounds.
            if (0 <= sectorIndex && sectorIndex < Templates.Length)
	        {
                // background
                Background = InstantiateLayer(Background, Templates[sectorIndex].Background, BackgroundLocator);

                // foregrounds
                if (Foregrounds == null || Foregrounds.Length != ForegroundLocators.Length)
                {
                    // Reallocated only when the locator count changes; otherwise the existing
                    // entries are handed to InstantiateLayer, which destroys and replaces them.
                    Foregrounds = new GameObject[ForegroundLocators.Length];
                }

                for (int i = 0; i < ForegroundLocators.Length; ++i)
                {
    		        Foregrounds[i] = InstantiateLayer(Foregrounds[i], Templates[sectorIndex].Foreground, ForegroundLocators[i]);
                }
	        }

            Initialised = true;
        }
    }

    /// <summary>
    /// Destroys the current instance and returns a fresh copy of the template under the locator; if
    /// the template or the locator is null, it returns the reference it was given.
    /// </summary>
    private GameObject		InstantiateLayer(GameObject current, GameObject template, Transform locator)
    {
		ClickerHelpers.DestroyObject(current);
        if (template != null && locator != null)
        {
            current = GameObject.Instantiate(template);
            // DontSave keeps these generated copies out of the saved scene.
            current.hideFlags = HideFlags.DontSave;
            // SetParent with false keeps the local values; the next three lines reset them so the
            // template's root transform does not offset the layer.
            current.transform.SetParent(locator, false);
            current.transform.localPosition = Vector3.zero;
            current.transform.localRotation = Quaternion.identity;
            current.transform.localScale    = Vector3.one;
        }

        return current;
    }

	/// <summary>
	/// Runs the same teardown as OnDestroy while leaving this component alive.
	/// </summary>
	public void Destroy()
	{
		OnDestroy();
	}
}

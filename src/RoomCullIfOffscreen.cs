/*
 * Each LateUpdate compares the object's world-space bounds with those of its parent canvas. When
 * overlap starts or stops, it activates or deactivates Nodes and raises OnActiveStateChanged. The
 * canvas bounds are measured once and cached. Because Active starts unset, the first frame always
 * applies and reports a state.
 */
using System.Linq;
using UnityEngine;

public class RoomCullIfOffscreen : MonoBehaviour
{
	public GameObject[]	Nodes;
	public System.Action<bool> OnActiveStateChanged;

	public Rect?		Canvas		{ get; private set; }
	public RectTransform	Transform	{ get; private set; }
	private bool?		Active		{ get; set; }

	void	Awake()
	{
		Transform = transform as RectTransform;
	}

	void	LateUpdate()
	{
		if (!Canvas.HasValue)
		{
			var	canvas = GetComponentInParent<Canvas>();
			Canvas = CornersToRect(canvas.transform as RectTransform);
		}

		if (Canvas.HasValue)
		{
			var	canvas = Canvas.Value;
			var	rect = CornersToRect(Transform);

			// Rect.Overlaps returns false for rectangles that only touch at an edge.
			bool	active = canvas.Overlaps(rect);

			if (!Active.HasValue || Active.Value != active)
			{
				Active = active;

				for (var i = 0; i < Nodes.Length; ++i)
				{
					Nodes[i].SetActive(active);
				}

				if (OnActiveStateChanged != null)
				{
					OnActiveStateChanged(active);
				}
			}
		}
	}

	private Rect	CornersToRect(RectTransform rt)
	{
		var	corners = new Vector3[4];
		rt.GetWorldCorners(corners);
		// Taking the minimum and maximum over all four corners gives an axis-aligned box even for
		// a rotated transform.
		return new Rect() { xMax = Mathf.Max(corners[0].x, corners[1].x, corners[2].x, corners[3].x), yMax = Mathf.Max(corners[0].y, corners[1].y, corners[2].y, corners[3].y), xMin = Mathf.Min(corners[0].x, corners[1].x, corners[2].x, corners[3].x), yMin = Mathf.Min(corners[0].y, corners[1].y, corners[2].y, corners[3].y) };
	}
}

/*
 * Sizes this RectTransform to a fraction of Parent's rect on each axis, on Awake and on every
 * PreLayout call; for example, Proportion (0.5, 0.25) on a 400 by 200 parent gives 200 by 50.
 */
using UnityEngine;

[ RequireComponent( typeof( RectTransform ) ) ]
public class ProportionalDimensions : StaticLinearLayoutListener
{
	public RectTransform	Parent;
	public Vector2			Proportion;
	
	// Use this for initialization
	void Awake()
	{
		SetDimensions ();
	}

	public override void PreLayout()
	{
		SetDimensions ();
	}

	void SetDimensions()
	{
		// With no Parent, the size is left unchanged.
		if (Parent != null)
		{
			RectTransform rect = transform as RectTransform;

			float width = Parent.rect.width * Proportion.x;
			float height = Parent.rect.height * Proportion.y;
			rect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, width);
			rect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, height);
		}
	}
}

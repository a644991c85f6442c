/*
 * Recolours this Image whenever the parent PressureGauge changes wheel type, using the style whose
 * Segment and WheelType both match this component's Segment.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode, RequireComponent(typeof(Image))]
public class PressureGaugeSegmentColourable : MonoBehaviour
{
	public int Segment;

	private void Start()
	{
		PressureGauge gauge = GetComponentInParent<PressureGauge>();
		// Only changes raised after Start are seen, so a SetWheelType call made before this runs
		// leaves the colour as it was.
		gauge.OnWheelTypeChanged += OnWheelTypeChanged;
	}

	private void OnWheelTypeChanged(PressureGauge.ZoneStyle[] styles, PressureGauge.WheelType wheel)
	{
		PressureGauge.ZoneStyle style = GetZoneStyle(styles, wheel);
		// If no style matches, the current colour is kept.
		if(style != null)
		{
			Image image = GetComponent<Image>();
			image.color = style.Colour;
		}
	}

	private PressureGauge.ZoneStyle GetZoneStyle(PressureGauge.ZoneStyle[] styles, PressureGauge.WheelType wheel)
	{
		for(int i = 0; i < styles.Length; ++i)
		{
			if(styles[i].Segment == Segment && styles[i].WheelType == wheel)
			{
				return styles[i];
			}
		}

		return null;
	}
}

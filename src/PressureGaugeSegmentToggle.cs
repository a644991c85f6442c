/*
 * Shows this object only when the parent gauge's finished spin lands on this Segment, and hides it
 * otherwise.
 */
using UnityEngine;

public class PressureGaugeSegmentToggle : MonoBehaviour
{
    public int Segment;

    private void Start()
    {
        PressureGauge gauge = GetComponentInParent<PressureGauge>();
        gauge.OnSegmentActivated += OnSegmentActivated;
    }

    private void OnSegmentActivated(int segment)
    {
        bool on = segment == Segment;
        gameObject.SetActive(on);
    }
}

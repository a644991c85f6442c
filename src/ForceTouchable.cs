using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

/// <summary>
// A don't care about GUI elements that you need to hit to trigger events. This just works with forcetouch.
// By default it will register with the singleton manager so that any subscribers of that know about it.
/// </summary>
[RequireComponent(typeof(ForceTouchTrigger))]
public class ForceTouchable : Touchable
{

    private bool Touched { get; set; }

    public override bool Raycast(Vector2 sp, Camera eventCamera)
    {
        if (gameObject.activeInHierarchy && isActiveAndEnabled)
        {
            if (Input.touchPressureSupported && Input.touchCount > 0)
            {
                Touch[] touches = Input.touches;
                foreach (Touch touch in touches)
                {
                    // Pressure is normalised against the device maximum, so the threshold is a
                    // fraction from 0 to 1 whatever the hardware range.
                    float pressure = touch.pressure / touch.maximumPossiblePressure;
                    if (pressure >= ForceTouchableManager.Instance.Threshold)
                    {
                        // Fires OnPointerDown only on the first frame above the threshold; later
                        // frames of the same hard press do nothing until the touch is finished.
                        if (Touched == false)
                        {
                            ForceTouchTrigger trigger = GetComponent<ForceTouchTrigger>();
                            trigger.OnPointerDown();
                            Touched = true;
                        }
                        // Always returns false so the raycaster never reports this graphic as a
                        // normal hit; the trigger is driven directly instead.
                        return false;
                    }
                }
            }
        }

        // If we get here clean up.
        if (Touched)
        {
            // Reached when the element is inactive, pressure support is missing, or no touch is
            // above the threshold, so a held press ends with OnPointerUp.
            FinishTouches();
        }
        return false;
    }

    //
    // Events that need to be cleaned up outside of the time the pressure is above a threshold.
    // Checked in update just to save on overhead in the raycaster.
    //
    void Update()
    {
        // Raycast stops being called once the finger lifts, so the release is caught here instead.
        if(Touched && Input.touches.Length <= 0)
        {
            FinishTouches();
        }
    }

    private void FinishTouches()
    {
        ForceTouchTrigger trigger = GetComponent<ForceTouchTrigger>();
        trigger.OnPointerUp();
        Touched = false;
    }

}

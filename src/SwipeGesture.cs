/*
 * Turns a horizontal drag of the first touch into one step of the game's arrow selector while the
 * static SwipeEnabled flag is set. Touch start records the position and time, each move checks
 * whether the drag qualifies, and doSwipe limits each touch to a single shift.
 */
using UnityEngine;

public class SwipeGesture : MonoBehaviour
{
    public static bool SwipeEnabled = false;

    Vector2 initialTouchPos;
    float initialTime;
    float swipePixels;
    bool doSwipe;

    void Awake()
    {
        // The threshold is a fifth of the screen width but never under 32 pixels, e.g. a screen
        // 1080 wide gives 216.
        swipePixels = Mathf.Max(32, Screen.width * 0.2f);
        doSwipe = false;
    }

    void Update()
    {
        if (!SwipeEnabled)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                initialTouchPos = touch.position;
                initialTime = Time.realtimeSinceStartup;
                doSwipe = true;
            }

            if (doSwipe && touch.phase == TouchPhase.Moved)
            {
                PerformSwipe(touch.position);
            }
        }
    }

    void PerformSwipe(Vector2 pos)
    {
        // A drag older than 3 seconds restarts measuring from the current point instead of
        // triggering.
        if (Time.realtimeSinceStartup - initialTime > 3)
        {
            initialTouchPos = pos;
            initialTime = Time.realtimeSinceStartup;
            return;
        }
        Vector2 offset = pos - initialTouchPos;

        var offsetXAbs = Mathf.Abs(offset.x);
        if (offsetXAbs > swipePixels)
        {
            var offsetYAbs = Mathf.Abs(offset.y);
            // E.g. 300 pixels right and 250 up exceeds 225, so the drag counts as vertical.
            if (offsetYAbs > 0.75f * offsetXAbs)
            {
                // If the drag is too far vertical, reset the time/position and return
                initialTouchPos = pos;
                initialTime = Time.realtimeSinceStartup;
                return;
            }

            doSwipe = false;
            if (offset.x > 0)
            {
                ClickerGameController.Instance.arrowSelector.ShiftLeft();
            }
            else
            { 
                ClickerGameController.Instance.arrowSelector.ShiftRight();
            }
        }
    }
}

/*
 * A GraphicRaycaster variant that hit-tests only the Touchables in TouchableRegistry that sit on
 * its own canvas, instead of every graphic. The public Raycast drops pointers outside the viewport
 * and finds the nearest blocking 3D or 2D collider. It then takes depth-sorted candidates from the
 * static helper and appends each one nearer than the blocker as a RaycastResult. The helper leaves
 * the final accept or refuse to each Touchable's own Raycast override.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Custom raycaster similar to the one provided by the EventSystem, but uses our own touch based
/// registry to look at different things.
/// </summary>
public class TouchableRaycaster : GraphicRaycaster
{
    [System.NonSerialized] private List<Graphic> m_RaycastResults = new List<Graphic>();
    /// <summary>
    /// Static scratch list shared by every instance; within each helper call it is filled, copied
    /// into the results and cleared.
    /// </summary>
    static readonly List<Graphic> s_SortedGraphics = new List<Graphic>();
    private Canvas m_myCanvas;
    /// <summary>
    /// Looked up lazily and cached; with no Canvas on the object the lookup repeats on each access
    /// and Raycast returns at once.
    /// </summary>
    private Canvas canvas
    {
        get
        {
            if (m_myCanvas != null)
                return m_myCanvas;

            m_myCanvas = GetComponent<Canvas>();
            return m_myCanvas;
        }
    }

    public override void Raycast(UnityEngine.EventSystems.PointerEventData eventData, List<UnityEngine.EventSystems.RaycastResult> resultAppendList)
    {
        if (canvas == null)
            return;

        Vector2 pointerPosition;
        // Maps the pointer into 0 to 1 viewport space. Without a camera, a pointer at 540,960 on a
        // 1080 by 1920 screen gives 0.5,0.5.
        if (eventCamera == null)
            pointerPosition = new Vector2(eventData.position.x / Screen.width, eventData.position.y / Screen.height);
        else
            pointerPosition = eventCamera.ScreenToViewportPoint(eventData.position);

        // discard events that are not part of this camera's viewport
        if (pointerPosition.x < 0f || pointerPosition.x > 1f || pointerPosition.y < 0f || pointerPosition.y > 1f)
            return;

        // Stays at float.MaxValue unless a blocker is hit, so by default no candidate is cut off
        // by distance.
        float hitDistance = float.MaxValue;

        Ray ray = new Ray();

        if (eventCamera != null)
            ray = eventCamera.ScreenPointToRay(eventData.position);

        if (canvas.renderMode != RenderMode.ScreenSpaceOverlay && blockingObjects != BlockingObjects.None)
        {
            // Search range for blockers: the camera's clip range, or 100 units when there is no
            // camera.
            float distanceToClipPlane = 100.0f;

            if (eventCamera != null)
                distanceToClipPlane = eventCamera.farClipPlane - eventCamera.nearClipPlane;

            if (blockingObjects == BlockingObjects.ThreeD || blockingObjects == BlockingObjects.All)
            {
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, distanceToClipPlane, m_BlockingMask))
                {
                    hitDistance = hit.distance;
                }
            }

            // When both kinds are checked and the 2D cast hits, its distance replaces the 3D one.
            // hit.fraction is the share of the range travelled, so 0.25 over a range of 100 gives
            // 25.
            if (blockingObjects == BlockingObjects.TwoD || blockingObjects == BlockingObjects.All)
            {
                RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, distanceToClipPlane, m_BlockingMask);

                if (hit.collider != null)
                {
                    hitDistance = hit.fraction * distanceToClipPlane;
                }
            }
        }

        m_RaycastResults.Clear();

        Raycast(canvas, eventCamera, eventData.position, m_RaycastResults);

        for (int index = 0; index < m_RaycastResults.Count; index++)
        {
            GameObject go = m_RaycastResults[index].gameObject;
            bool appendGraphic = true;

            // A graphic is kept only when its forward axis points the same way as the camera's, or
            // as world forward without a camera. The dot product must be above zero, so a graphic
            // turned more than 90 degrees away is dropped.
            if (ignoreReversedGraphics)
            {
                if (eventCamera == null)
                {
                    Vector3 dir = go.transform.rotation * Vector3.forward;
                    appendGraphic = Vector3.Dot(Vector3.forward, dir) > 0;
                }
                else
                {
                    Vector3 cameraForward = eventCamera.transform.rotation * Vector3.forward;
                    Vector3 dir = go.transform.rotation * Vector3.forward;
                    appendGraphic = Vector3.Dot(cameraForward, dir) > 0;
                }
            }

            if (appendGraphic)
            {
                float distance = 0;

                if (eventCamera == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                    distance = 0;
                else
                {
                    // Distance along the ray to the plane through the graphic's position, with the
                    // graphic's forward as its normal; a negative value means that plane lies
                    // behind the ray origin.
                    Transform trans = go.transform;
                    Vector3 transForward = trans.forward;
                    // http://geomalgorithms.com/a06-_intersect-2.html
                    distance = (Vector3.Dot(transForward, trans.position - ray.origin) / Vector3.Dot(transForward, ray.direction));

                    // Check to see if the go is behind the camera.
                    if (distance < 0)
                        continue;
                }

                // Candidates at or beyond the nearest blocker are hidden by it.
                if (distance >= hitDistance)
                    continue;

                // index records the position this result takes in the list; depth, sorting layer
                // and sorting order let the EventSystem rank results across raycasters.
                var castResult = new UnityEngine.EventSystems.RaycastResult
                {
                    gameObject = go,
                    module = this,
                    distance = distance,
                    screenPosition = eventData.position,
                    index = resultAppendList.Count,
                    depth = m_RaycastResults[index].depth,
                    sortingLayer = canvas.sortingLayerID,
                    sortingOrder = canvas.sortingOrder
                };
                resultAppendList.Add(castResult);
            }
        }
    }

    private static void Raycast(Canvas canvas, Camera eventCamera, Vector2 pointerPosition, List<Graphic> results)
    {
        // Using registry of all touchable instead of graphics.
        List<Touchable> touchables = TouchableRegistry.Instance.Touchables;
        for (int i = 0; i < touchables.Count; ++i)
        {
            Graphic graphic = touchables[i];

            // Depth -1 marks a graphic not yet drawn by a canvas. Touchables of other canvases are
            // left to their own raycasters.
            if (graphic.depth == -1 || !graphic.raycastTarget || graphic.canvas != canvas)
                continue;

            // The cheap rectangle test on the screen position runs first, so a Touchable's own
            // Raycast is only asked about pointers inside its rect.
            if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, pointerPosition, eventCamera))
                continue;

            // The Touchable decides. The base class accepts when it is active and enabled, while
            // ForceTouchable uses this call to fire its trigger and always returns false, so it
            // never enters the results.
            if (graphic.Raycast(pointerPosition, eventCamera))
            {
                s_SortedGraphics.Add(graphic);
            }
        }

        // Sorted by descending depth so the topmost graphic comes first: depths 3, 7, 5 come out
        // as 7, 5, 3.
        s_SortedGraphics.Sort(delegate (Graphic g1, Graphic g2) { return g2.depth.CompareTo(g1.depth); });
        for (int i = 0; i < s_SortedGraphics.Count; i++)
        {
            results.Add(s_SortedGraphics[i]);
        }
        s_SortedGraphics.Clear();
    }
}

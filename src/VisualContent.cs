using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marks an object whose look can be hidden while it stays active and its scripts keep running.
/// </summary>
public class VisualContent : MonoBehaviour
{
    /// <summary>
    /// Turns every graphic and renderer on this object and its children on or off.
    /// </summary>
    public void SetVisible(bool visible)
    {
        foreach (Graphic graphic in GetComponentsInChildren<Graphic>(true))
        {
            graphic.enabled = visible;
        }

        foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
        {
            renderer.enabled = visible;
        }
    }
}

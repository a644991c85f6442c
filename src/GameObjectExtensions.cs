using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// Shows or hides the object's look through its VisualContent; the object stays active.
    /// </summary>
    public static void SetVisible(this GameObject gameObject, bool visible)
    {
        gameObject.GetComponent<VisualContent>().SetVisible(visible);
    }
}

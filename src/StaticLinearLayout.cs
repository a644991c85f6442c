using UnityEngine;

/// <summary>
/// Places the children side by side from left to right, each one its own width after the last,
/// once on Start rather than every frame. Inactive children keep their place too.
/// </summary>
public class StaticLinearLayout : MonoBehaviour
{
    void Start()
    {
        // Listeners size themselves first, so the widths below are their final ones.
        foreach (StaticLinearLayoutListener listener in GetComponentsInChildren<StaticLinearLayoutListener>(true))
        {
            listener.PreLayout();
        }

        float x = 0f;
        for (int i = 0; i < transform.childCount; i++)
        {
            RectTransform child = transform.GetChild(i) as RectTransform;
            child.localPosition = new Vector3(x, child.localPosition.y, child.localPosition.z);
            x += child.rect.width;
        }
    }
}

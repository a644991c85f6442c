using UnityEngine;

/// <summary>
/// A child of a StaticLinearLayout that is told before the layout places the children.
/// </summary>
public abstract class StaticLinearLayoutListener : MonoBehaviour
{
    public abstract void PreLayout();
}

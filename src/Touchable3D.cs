using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class Touchable3D : MonoBehaviour
{
    public UnityEvent OnClick;

    void Awake()
    {
        // Lets OnMouseDown fire on trigger colliders too; this is a global physics setting and
        // affects every query in the scene.
        Physics.queriesHitTriggers = true; // Set to true to handle things being disabled.
    }

    void OnMouseDown()
    {
        // Null when no listener list has been serialised.
        if (OnClick != null)
        {
            OnClick.Invoke();
        }
    }
}

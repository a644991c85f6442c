using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
// A don't care about GUI elements that you need to hit to trigger events.
// By default it will register with the singleton manager so that any subscribers of that know about it.
/// </summary>
public class Touchable : Graphic
{
    protected override void OnEnable()
    {
        base.OnEnable();
        // Only enabled touchables sit in the registry, so the touch raycaster sees exactly the
        // active ones.
        TouchableRegistry.Instance.Register(this);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        TouchableRegistry.Instance.Deregister(this);
    }

    public override bool Raycast(Vector2 sp, Camera eventCamera)
    {
        // Any enabled, active touchable counts as hit; position checks are left to the raycaster.
        return gameObject.activeInHierarchy && isActiveAndEnabled;
    }

    [System.Obsolete]
    protected override void OnFillVBO(List<UIVertex> vbo)
    {

    }

    [System.Obsolete]
    protected override void OnPopulateMesh(Mesh m)
    {
        m.Clear();
    }

    /// <summary>
    /// Clears the mesh so the graphic draws nothing but can still be raycast.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        toFill.Clear();
    }
}

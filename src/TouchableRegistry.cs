using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
// TouchableRegistry is a singleton that holds a registry of all Touchables in the scene.
// These are ones that should be interactable with a press via forcetouch on the screen.
// This is used rather than the UnityEngine.UI.GraphicRegistry as we don't want to rely on other UI Components
// that don't know about this sort of interaction.
/// </summary>
public class TouchableRegistry
{
    private TouchableRegistry() 
    {
        // Created lazily on first use; the list is not thread safe and is touched only from Unity
        // callbacks.
        Touchables = new List<Touchable>();
    }

    static TouchableRegistry s_instance = null;

    public static TouchableRegistry Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new TouchableRegistry();
            }
            return s_instance;
        }
    }

    public List<Touchable> Touchables { get; private set; }

    public void Register(Touchable touchable)
    {
        // No duplicate check; each enable pairs with one disable, so one entry per enabled
        // touchable.
        Touchables.Add(touchable);
    }

    public void Deregister(Touchable touchable)
    {
        // Removes one matching entry; nothing happens if it is absent.
        Touchables.Remove(touchable);
    }
}

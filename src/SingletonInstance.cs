/*
 * Base for scene components that expose the first awakened instance through the static Instance.
 * Later instances log an error but stay alive and do not replace it, and subclasses overriding
 * Awake must call the base.
 */
using MelriLor.Core;
using UnityEngine;

public abstract class SingletonInstance<T> : MonoBehaviour where T : SingletonInstance<T>
{
    /// <summary>
    /// The single instance of the component.
    /// </summary>
    public static T Instance {
        get;
        private set;
    }

    protected virtual void Awake()
    {
        if (SingletonInstance<T>.Instance == null)
        {
            SingletonInstance<T>.Instance = this as T;
        }
        else
        {
            Log.Error("An instance of " + typeof(T).ToString() + " already exists");
        }

    }
}

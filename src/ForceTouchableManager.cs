/*
 * Singleton holding the 0 to 1 pressure fraction that ForceTouchable compares touches against.
 */
using UnityEngine;
using MelriLor.Core;

public class ForceTouchableManager : SingletonInstance<ForceTouchableManager>
{
    [Range(0.0f,1.0f)]
    public float Threshold = 0.5f;
}

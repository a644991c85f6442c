using UnityEngine;

/// <summary>
/// Told by AnimationListener when an animation ends.
/// </summary>
public interface IAnimListener
{
    void OnAnimationEnd(AnimationClip clip);
}

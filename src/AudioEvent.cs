/*
 * A designer-editable asset describing how one sound clip plays: looping, volume and optional fade
 * curves.
 */
using MelriLor.Core;
using UnityEngine;

[AssetCreator]
public class AudioEvent : ScriptableObject {

    [Tooltip("Sample to play")]
    public AudioClip Sample;
    [Tooltip("Adjust volume when event starts.  Event will fade between each sample when looping.")]
    public bool DoFadeIn;
    [Tooltip("Adjust volume when event stops.  Event will fade between each sample when looping.")]
    public bool DoFadeOut;
    public bool Loop;

    [Tooltip("Volume: This is multiplied against the individual clip volumes")]
    [Range(0f, 2.0f)]
    public float Volume = 1f;
    /// <summary>
    /// The default curves rise from silence to full volume over a normalized time of 0 to 1, and
    /// the fade-out curve falls the other way.
    /// </summary>
    public AnimationCurve FadeIn = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve FadeOut = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
}

/*
 * Plays the chosen sound when an animation event calls OnAnimationComplete.
 */
using UnityEngine;

public class AnimationSoundEvent : MonoBehaviour {
    public ClickerSound sound;

    public void OnAnimationComplete()
    {
        Debug.Log("OnAnimationComplete");
        SoundManager.Instance.PlaySoundType(sound);
    }

}

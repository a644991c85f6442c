/*
 * Plays the configured click sound through SoundManager and, when a pitch range is set, shifts its
 * pitch randomly away from 1.
 */
using UnityEngine;

public class ClickerButtonSound : MonoBehaviour {

	public ClickerSound sound;
	public float PitchRandMin;
	public float PitchRandMax;
	
	public void PlaySound() 
	{
		var click = SoundManager.Instance.PlaySoundType(sound, 0.15f, false, false);
		
		if (click != null)
		{
			if(PitchRandMin != 0 || PitchRandMax != 0)
			{
				// Random.Range for floats can return either bound, so a range of -0.1 to 0.1 gives
				// a pitch from 0.9 to 1.1. Leaving both bounds at 0 keeps the pitch as returned.
				click.pitch = 1f + Random.Range(PitchRandMin, PitchRandMax);
			}
		}
	}

	public void PlaySoundWhenToggled(bool enabled) 
	{
		// Plays only when the passed state is true, so turning a toggle off is silent.
		if(enabled)
		{
			PlaySound();
		}
	}
}

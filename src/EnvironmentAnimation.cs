/*
 * Each time the object is enabled, plays the named default animation state, if both the animator
 * and the name are set.
 */
using UnityEngine;

public class EnvironmentAnimation : MonoBehaviour
{
	public Animator	Animator;
	public string	DefaultAnimation;

	void OnEnable()
	{
		if (Animator != null && !string.IsNullOrEmpty(DefaultAnimation))
		{
			Animator.Play(DefaultAnimation);
		}
	}
}

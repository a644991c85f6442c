/*
 * Animator state behaviour that, depending on its two flags, makes the DoomsdayScreenController's
 * InputShield non-interactable on entering a state or interactable on leaving it. Nothing happens
 * if the animator's object has no such controller.
 */
using UnityEngine;


public class DoomsdayScreenBehaviour : StateMachineBehaviour
{
	public bool DisableInputOnEnter;
	public bool EnableInputOnExit;
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		DoomsdayScreenController controller = animator.GetComponent<DoomsdayScreenController>();
		if (controller != null && this.DisableInputOnEnter)
		{
			controller.InputShield.interactable = false;
		}
	}
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		DoomsdayScreenController controller = animator.GetComponent<DoomsdayScreenController>();
		if (controller != null && this.EnableInputOnExit)
		{
			controller.InputShield.interactable = true;
		}
	}
}

/*
 * Animator state behaviour that, depending on its two flags, calls UnblockInput on the game's UI
 * controller when a state is entered or exited; both flags may be set on one state.
 */
using UnityEngine;


public class DoomsdaySequenceBehaviour : StateMachineBehaviour
{
	public bool UnblockInputOnExit;
	public bool UnblockInputOnEnter;
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (this.UnblockInputOnEnter)
		{
			ClickerGameController.Instance._clickerUIController.UnblockInput();
		}
	}
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (this.UnblockInputOnExit)
		{
			ClickerGameController.Instance._clickerUIController.UnblockInput();
		}
	}
}

/*
 * Forwards the environment swap and the end of the doomsday animation to the controller in
 * Controller, which must be set before either call arrives.
 */
using UnityEngine;

public class ApocalypseEffect : MonoBehaviour
{
	public DoomsdayScreenController Controller { get; set; }

	public void SwapEnvironments()
	{
		Controller.SwapEnvironments();
	}

	public void OnAnimationComplete()
	{
		Controller.OnDoomsdayAnimationComplete();
	}
}

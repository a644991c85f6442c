/*
 * When toggled on, sets the game controller's state to the configured State; when toggled off,
 * sets it back to Main.
 */
using UnityEngine;

public class GameStateTrigger : MonoBehaviour
{
	public ClickerGameController.GameState	State;

	public void	ToggleState(bool on)
	{
		if (on)
		{
			ClickerGameController.Instance.State = State;
		}
		else
		{
			ClickerGameController.Instance.State = ClickerGameController.GameState.Main;
		}
	}
}

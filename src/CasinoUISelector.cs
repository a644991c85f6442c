/*
 * Drives the previous and next buttons of a scrolling casino picker. Each frame, Update makes the
 * buttons interactable only when the scroll can move that way. It also marks a button ready when
 * the neighbouring casino can be bought and is not yet owned. ShiftLeft and ShiftRight move the
 * scroll one step and clear both buttons' highlight flags; Update restores the ready flags on the
 * next frame.
 */
using UnityEngine;

public class CasinoUISelector : MonoBehaviour {

	public ItemScrollAnimation ScrollingContent;
	public DCButton PreviousButton;
	public DCButton NextButton;

	void Update() 
	{
		PreviousButton.interactable = ScrollingContent.CanScrollPrevious;
		NextButton.interactable = ScrollingContent.CanScrollNext;

		var casinoControllers = CasinoManager.Instance.casinoControllers;

		// With no casino controllers the ready flags keep their last values.
		if(casinoControllers != null && casinoControllers.Count > 0)
		{
			int lastIndex = casinoControllers.Count - 1;

			// Clamping keeps both lookups in range, so at the ends the neighbour is the current
			// casino itself. For example, with 5 casinos and CurrentIndex 0, prevIndex is 0 and
			// nextIndex is 1.
			int prevIndex = Mathf.Clamp(ScrollingContent.CurrentIndex - 1, 0, lastIndex);
			int nextIndex = Mathf.Clamp(ScrollingContent.CurrentIndex + 1, 0, lastIndex);

			var previousCasino = casinoControllers[prevIndex].Casino;
			var nextCasino = casinoControllers[nextIndex].Casino;

			PreviousButton.ReadyEnabled = previousCasino.IsPurchaseable && !previousCasino.IsPurchased;
			NextButton.ReadyEnabled = nextCasino.IsPurchaseable && !nextCasino.IsPurchased;
		}
	}

	public void ShiftLeft()
	{
		if(ScrollingContent != null)
		{
			// A blocked shift returns before touching any flag.
			if(!ScrollingContent.CanScrollPrevious)
			{
				return;
			}

			ScrollingContent.Previous();

			// Update never sets the call-to-action flags, so they stay off after any shift until
			// other code turns them on.
			PreviousButton.CallToActionEnabled = false;
			NextButton.CallToActionEnabled = false;
			PreviousButton.ReadyEnabled = false;
			NextButton.ReadyEnabled = false;
		}
	}

	public void ShiftRight()
	{
		if(ScrollingContent != null)
		{
			if(!ScrollingContent.CanScrollNext)
			{
				return;
			}

			ScrollingContent.Next();

			PreviousButton.CallToActionEnabled = false;
			NextButton.CallToActionEnabled = false;
			PreviousButton.ReadyEnabled = false;
			NextButton.ReadyEnabled = false;
		}
	}

	public void ResetToStartingPosition()
	{
		ScrollingContent.ResetPosition();
	}
}

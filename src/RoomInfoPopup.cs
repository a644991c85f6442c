/*
 * Fills the popup's speed and profit texts from the level-up manager's multipliers for the
 * controller's topic, and plays the exit animation on Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomInfoPopup : MonoBehaviour
{
	public Animation    Animation;

	public Text 	    SpeedModifier;
	public Text 	    ProfitMultiplier;

	public void Show(LevelupObjectController controller)
	{
		LocalizationManager localisation = LocalizationManager.Instance;
		LevelUpObjectManager levelUpManager = LevelUpObjectManager.Instance;

		string speedDescription = localisation.GetLocalizedText("Force_Popup_Data", "Profit Speed {0:N0}x");
		double speedMultiplier = levelUpManager.GetMultiplierForTypes(controller.ItemTopic, ClickerConstants.UpgradeType.Speed);


		if (controller.CurrentGameLevel.level > 0)
		{
			// Speed doubles per level above 0: a base multiplier of 3 at level 2 shows 3 × 2² =
			// 12x.
			speedMultiplier *= Mathf.Pow(2, controller.CurrentGameLevel.level);
		}

		SpeedModifier.text = string.Format(speedDescription, speedMultiplier);

		// The key depends on the room index, so the controller's object must have a Room
		// component; for example, index 2 uses Force_Popup_Output_Data_Room2.
		string profitKeyDescription = string.Format("Force_Popup_Output_Data_Room{0}", controller.GetComponent<Room>().RoomIndex);
		string profitDescription = localisation.GetLocalizedText(profitKeyDescription, "Room Output +{0:N0}%");

		double profitMultiplier = levelUpManager.GetMultiplierForTypes(controller.ItemTopic, ClickerConstants.UpgradeType.Profit);

		// The profit multiplier is not scaled by level, unlike speed.
		ProfitMultiplier.text = string.Format(profitDescription, profitMultiplier);
	}

	public void Hide()
	{
		Animation.Play("forcetouch_box_exit");
	}
}

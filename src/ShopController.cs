/*
 * Drives the shop list screen: it shows the player's gold total, refreshing it on start and every
 * frame, starts the sale tutorial when opened, and sends the get-more-gold action to the IAP
 * store.
 */
using UnityEngine;

public class ShopController : ItemListController {
    public UILabel currentGold;

    public override void Start() {
        base.Start();
        updateCurrentGoldBalance();
        TutorialManager.Instance.StartTutorial(Tutorial.TutorialType.Sale);
    }

    public override void Update() {
        base.Update();
        // Polling every frame keeps the label current however the gold total changes.
        updateCurrentGoldBalance();
    }

    public void OnGetMoreGold(GameObject sender) {
        ClickerGameController.Instance._clickerUIController.OpenIAPStore();
    }

    private void updateCurrentGoldBalance() {
        if (currentGold != null) {
            currentGold.text = ClickerGameController.Instance.CurrentGoldTotal.ToString();
        }
    }
}

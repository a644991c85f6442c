/*
 * Drives the gold boost store. Refresh hides every configured item, then enables and prices those
 * whose Name matches an ObjectId in ShopManager's data, and updates the 4x wheel container and the
 * coin cloner description; it runs on enable and whenever localization loads. Each Purchase method
 * spends gold through the game controller, applies its boost, refreshes, saves, reports the item's
 * position to analytics and plays the purchase effects. When there is not enough gold it switches
 * the toggle group to the IAP store instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoostStoreController : MonoBehaviour
{
    /// <summary>
    /// Cached by Refresh; the purchase methods use it, so they rely on Refresh having run through
    /// OnEnable first.
    /// </summary>
    private ClickerGameController m_gameController;

    public List<BoostShopItem> BoostItems = new List<BoostShopItem>();

    public GameObject BoosterBoosterContainer;
    public Text CoinClonerDescriptionText;
    public Toggle IAPStoreToggle;

    void Start()
    {
        // Subscribed here and removed in OnDestroy so the localized description is rebuilt after a
        // language loads. The null check there handles the manager already being gone.
        LocalizationManager.Instance.onLocalizationLoaded += Refresh;
    }

    void OnDestroy()
    {
        if (LocalizationManager.Instance != null)
        {
            LocalizationManager.Instance.onLocalizationLoaded -= Refresh;
        }
    }

    void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        if (m_gameController == null)
        {
            m_gameController = ClickerGameController.Instance;
        }

        // Initially hide all items.
        foreach (BoostShopItem item in BoostItems)
        {
            // Items that have no matching shop data stay hidden.
            item.gameObject.SetActive(false);
        }

        // Set the data for each of the shop items
        List<object> shopItems = ShopManager.Instance.Data;
        foreach (object objectData in shopItems)
        {
            Dictionary<string, object> data = objectData as Dictionary<string, object>;

            if (data != null &&
                data.ContainsKey("ObjectId"))
            {
                string objectId = data["ObjectId"].ToString();
                if (!string.IsNullOrEmpty(objectId))
                {
                    // Matching is by exact Name, so when BoostItems holds duplicates only the
                    // first match receives the data.
                    BoostShopItem item = BoostItems.Find(x => x.Name == objectId);
                    if (item != null)
                    {
                        item.SetData(data);
                        // An item without a Cost entry still gets its data and CanBeShown, but it
                        // stays inactive.
                        if(data.ContainsKey("Cost"))
                        {
                            double cost = JSONTools.ReadDouble(data["Cost"]);
                            // The cast drops the fraction, e.g. 150.7 gives Cost 150, while the N0
                            // label rounds the same value to "151".
                            item.Cost = (int)cost;
                            item.CostText = cost.ToString("N0");
                            item.gameObject.SetActive(true);
                        }
                        item.CanBeShown = true;
                    }
                }
            }
        }

        // Hide the 4x wheel boost after the first 4x wheel purchase
        BoosterBoosterContainer.SetActive(!m_gameController.HasBought4xWheel);

        string multiplierDesc = LocalizationManager.Instance.GetLocalizedText("Multiplier3x_Description", "Multiplier3x_Description");
        // With ShopMultiplier at 1 or below the text says 3, and otherwise it says 3 more than the
        // multiplier, e.g. 2 gives 5.
        CoinClonerDescriptionText.text = string.Format(multiplierDesc, ShopManager.Instance.ShopMultiplier <= 1f ? "3" : (ShopManager.Instance.ShopMultiplier + 3f).ToString("N0"));
    }

    public void PurchaseCoinCloner(BoostShopItem item, int goldCost, int purchaseIndex)
    {
        if (m_gameController.RemoveGold(goldCost))
        {
            ShopManager.Instance.MultiplierPurchased();
            Refresh();
            ClickerGameController.Instance.SaveData();
            // purchaseIndex is zero-based, so the first item is reported as 1.
            ClickerAnalytics.Instance.ReportGoldShopPurchase(purchaseIndex + 1);
            PlayPurchaseSound();
            item.CreatePurchaseEffect();
        }
        else
        {
            SwitchToIAPStore();
        }
    }

    public void PurchaseMultiMutants(BoostShopItem item, int goldCost, int purchaseIndex)
    {
        if (m_gameController.RemoveGold(goldCost))
        {
            m_gameController.InvestorsClaimed();
            Refresh();
            ClickerGameController.Instance.SaveData();
            ClickerAnalytics.Instance.ReportGoldShopPurchase(purchaseIndex + 1);
            PlayPurchaseSound();
            item.CreatePurchaseEffect();
        }
        else
        {
            SwitchToIAPStore();
        }
    }

    public void PurchaseDaySkip(BoostShopItem item, int goldCost, int purchaseIndex)
    {
        if (m_gameController.RemoveGold(goldCost))
        {
            // Grants seven days of earnings at once and shows them in the welcome back panel as if
            // that much time had passed.
            double sevenDaysInSeconds = ClickerConstants.SecondsPerDay * 7f;
            double moneyPerSecond = m_gameController.EarningsInTimePeriod(sevenDaysInSeconds);
            m_gameController.AddCash(moneyPerSecond, false);

            m_gameController._clickerUIController.WelcomeBackObject.Show(sevenDaysInSeconds, moneyPerSecond);

            Refresh();
            ClickerGameController.Instance.SaveData();

            ClickerAnalytics.Instance.ReportGoldShopPurchase(purchaseIndex + 1);
            PlayPurchaseSound();
            item.CreatePurchaseEffect();
        }
        else
        {
            SwitchToIAPStore();
        }
    }

    public void PurchaseBoosterBooster(BoostShopItem item, int goldCost, int purchaseIndex)
    {
        if (m_gameController.RemoveGold(goldCost))
        {
            // Setting the flag before Refresh makes Refresh hide BoosterBoosterContainer at once.
            m_gameController.HasBought4xWheel = true;
            ClickerGameController.Instance.SaveData();
            Refresh();

            ClickerAnalytics.Instance.ReportGoldShopPurchase(purchaseIndex + 1);
            PlayPurchaseSound();
            item.CreatePurchaseEffect(true);
        }
        else
        {
            SwitchToIAPStore();
        }
    }

    private void PlayPurchaseSound()
    {
        SoundManager.Instance.PlaySoundType(ClickerSound.storePurchase, 0.2f);
    }

    private void SwitchToIAPStore()
    {
        if(IAPStoreToggle != null)
        {
            // Turning the whole group off first and then notifying it leaves the IAP toggle as the
            // only active tab, so the view switches to it.
            IAPStoreToggle.group.SetAllTogglesOff();
            IAPStoreToggle.isOn = true;
            IAPStoreToggle.group.NotifyToggleOn(IAPStoreToggle);
        }
    }
}

/*
 * Shop entry for one gold-priced boost. Purchase finds the BoostStoreController above it in the
 * hierarchy and passes itself, its Cost and its sibling index to the handler that matches Type.
 * The list-item overrides for upgrades, images and saving do nothing, and UpdatePurchaseable
 * returns false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoostShopItem : DCListObjectController
{
    public string Name;
    public ItemType Type;

    /// <summary>
    /// Filled by BoostStoreController.Refresh from the Cost entry in the shop data, truncated to an
    /// int.
    /// </summary>
    [HideInInspector]
    public int Cost;

    /// <summary>
    /// Write-only: assigns the same text to every cost label, and does nothing when CostLabels is
    /// null.
    /// </summary>
    public string CostText
    {
        set
        {
            if (CostLabels != null)
            {
                for (int i = 0; i < CostLabels.Length; i++)
                {
                    CostLabels[i].text = value;
                }
            }
        }
    }

    public void Purchase()
    {
        BoostStoreController storeController = GetComponentInParent<BoostStoreController>();

        switch (Type)
        {
            case ItemType.CoinCloner:
                // The sibling index is the item's position, which the store reports to analytics
                // plus one.
                storeController.PurchaseCoinCloner(this, Cost, transform.GetSiblingIndex());
                break;
            case ItemType.MultiMutants:
                storeController.PurchaseMultiMutants(this, Cost, transform.GetSiblingIndex());
                break;
            case ItemType.DaySkip:
                storeController.PurchaseDaySkip(this, Cost, transform.GetSiblingIndex());
                break;
            case ItemType.BoosterBooster:
                storeController.PurchaseBoosterBooster(this, Cost, transform.GetSiblingIndex());
                break;
            // Any other type does nothing.
            default:
                break;
        }
    }

    
    /// <summary>
    /// Deducts Price rather than Cost; the RemoveGold result tells whether the gold was taken.
    /// </summary>
    public override bool AttemptPurchase()
    {
        return ClickerGameController.Instance.RemoveGold(Price);
    }

    public override bool UpdatePurchaseable()
    {
        return false;
    }

    protected override void ApplyUpgrade()
    {
        // n/a
    }

    protected override void LoadImage(Dictionary<string, object> data)
    {
        // n/a
    }

    protected override void LoadImage(DCListItem data)
    {
        //n/a
    }

    public override void ToDictionary(Dictionary<string, object> data)
    {
        // n/a
    }

    public override void FromDictionary(Dictionary<string, object> data)
    {
        //n/a
    }

    public enum ItemType
    {
        CoinCloner = 0,
        MultiMutants = 1,
        DaySkip = 2,
        BoosterBooster = 3
    }
}

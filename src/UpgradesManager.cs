using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The perks bought with cash: built from the "Upgrades" sheet into the list's cells, applied to the
/// rooms through ClickerGameController.UpgradePurchased and saved under "UpgradeData".
/// </summary>
public class UpgradesManager : MonoBehaviour
{
    public DCListController listController = null;

    public int cellAmountToShow = 15;

    private static UpgradesManager _instance;

    private List<DCListItem> m_upgrades = new List<DCListItem>();

    public static UpgradesManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<UpgradesManager>();
            return _instance;
        }
    }

    /// <summary>
    /// True once every perk of the sheet is bought; false while there are none.
    /// </summary>
    public bool HasPurchasedAllUpgrades
    {
        get
        {
            if (m_upgrades.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < m_upgrades.Count; i++)
            {
                if (!m_upgrades[i].IsPurchased)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public void Setup(List<object> data)
    {
        if (listController != null && data != null)
        {
            for (int i = 0; i < data.Count; ++i)
            {
                DCListItem item = new DCListItem();
                item.SetData(data[i] as Dictionary<string, object>);
                item.Index = i;
                m_upgrades.Add(item);
            }
            listController.SetupListCells(m_upgrades);
        }
    }

    /// <summary>
    /// Applies the perk to the rooms. A perk bought now, not restored from a save, is also reported
    /// with its place in the list, counted from 1.
    /// </summary>
    public void UpgradePurchased(IListItem upgrade, bool prePurchased)
    {
        ClickerGameController.Instance.UpgradePurchased(upgrade, prePurchased);

        if (!prePurchased && listController != null && listController.Items != null)
        {
            int itemIndex = listController.Items.IndexOf(upgrade);
            if (itemIndex >= 0)
            {
                ClickerAnalytics.Instance.ReportUpgradeShopPurchase(itemIndex + 1);
            }
        }
    }

    /// <summary>
    /// Shows up to cellAmountToShow cells of perks not yet bought and hides the rest.
    /// </summary>
    public void SetCellsToShow()
    {
        if (listController != null && listController.Items != null)
        {
            int cellsLeftToBeSet = cellAmountToShow;
            List<IListItem> items = listController.Items;
            for (int i = 0; i < items.Count; i++)
            {
                DCListObjectController cell = items[i] as DCListObjectController;
                if (cell != null)
                {
                    if (!cell.IsPurchased && cellsLeftToBeSet > 0)
                    {
                        cell.CanBeShown = true;
                        cellsLeftToBeSet--;
                    }
                    else
                    {
                        cell.CanBeShown = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// One entry a perk, keyed by its ObjectId.
    /// </summary>
    public Dictionary<string, object> ToDictionary()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        for (int i = 0; i < m_upgrades.Count; i++)
        {
            m_upgrades[i].ToDictionary(data);
        }
        return data;
    }

    /// <summary>
    /// Each perk takes the entry saved under its ObjectId and is applied again if it was bought;
    /// the cells are then bound to the perks still for sale.
    /// </summary>
    public void FromDictionary(Dictionary<string, object> data)
    {
        object value = null;
        for (int i = 0; i < m_upgrades.Count; i++)
        {
            if (data.TryGetValue(m_upgrades[i].ObjectId, out value))
            {
                m_upgrades[i].FromDictionary(value as Dictionary<string, object>);
                if (m_upgrades[i].IsPurchased)
                {
                    UpgradePurchased(m_upgrades[i], true);
                }
            }
        }

        Refresh();
        SetCellsToShow();
    }

    /// <summary>
    /// Every perk goes back to unbought and the cells are bound to them again from the first.
    /// </summary>
    public void Reset()
    {
        if (listController != null)
        {
            listController.ResetListCells(false);
        }
    }

    public void Refresh()
    {
        if (listController != null)
        {
            listController.Refresh();
        }
    }
}

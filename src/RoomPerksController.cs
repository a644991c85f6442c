using UnityEngine;

/// <summary>
/// Shows the purchasable perks, or a completion panel once every upgrade is bought.
/// </summary>
public class RoomPerksController : MonoBehaviour
{
    public GameObject PerksContainer;
    public GameObject AllPerksPurchaseContainer;

	private void Awake()
	{
        LevelUpObjectManager lum = LevelUpObjectManager.Instance;
        // Subscribed in Awake and removed only in OnDestroy, so data updates still arrive while
        // disabled; OnDataChanged filters them.
        lum.onDataUpdate += OnDataChanged;
	}

	private void OnDestroy()
	{
        if (LevelUpObjectManager.Instance != null)
        {
            LevelUpObjectManager.Instance.onDataUpdate -= OnDataChanged;
        }
	}

    private void OnEnable()
    {
        MusicManager.Instance.PlayMainTheme(true, false);

        Refresh();
    }

    private void OnDataChanged()
    {
        // Inactive panels skip the refresh because OnEnable refreshes them on return.
        if(gameObject.activeInHierarchy)
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        UpgradesManager UM = UpgradesManager.Instance;
        bool hasPurchasedAll = UM.HasPurchasedAllUpgrades;

        // Toggle perk containers based on upgrade purchased state.
        // Perks available to purchase.
        if (PerksContainer != null)
            PerksContainer.SetActive(!hasPurchasedAll);

        // Perks purchased, show dialog
        if (AllPerksPurchaseContainer != null)
            AllPerksPurchaseContainer.SetActive(hasPurchasedAll);
    }

}

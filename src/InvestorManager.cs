/*
 * Tracks investor shares. Every frame it recomputes the pending shares that selling would grant,
 * based on lifetime earnings, and AwardInvestors moves that pending amount into the current and
 * lifetime totals. Current shares times Bonus give InvestorModifier. Shares are spent on list
 * upgrades through RemoveInvestors, and bought upgrades are forwarded to the game controller.
 * Totals and each upgrade's purchased state round-trip through ToDictionary and FromDictionary;
 * FromDictionary relies on Setup having built the investment list first, so that it can match
 * saved entries and refill the visible cells.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class InvestorManager : MonoBehaviour
{
	/// <summary>
	/// The achievement id for selling your shares.  This is set on the Play Games portal.
	/// </summary>
	public const string SellSharesAchievementId = "YOUR_ACHIEVEMENT_ID";
	/// <summary>
	/// Raised only for new purchases, never when saved upgrades are replayed with prePurchased set.
	/// </summary>
	public static Action PurchaseMade;

	public delegate void SharesRemoved();
	public event SharesRemoved onSharesRemoved;

	public delegate void SharesAdded();
	public event SharesAdded onSharesAdded;
	
    public DCListController listController = null;

	private bool _canDoButtonNotification = false;

    public System.Action OnLifeTimeInvestorsChanged = null;
    public System.Action OnCurrentInvestorTotalChanged = null;
	
	public int cellAmountToShow = 15;
	public int humansAwardedPerRoom = 1;

    #region Variables
    private static InvestorManager _instance = null;

	private double _currentInvestorTotal = 0;
	/// <summary>
	/// Every assignment, including the += and -= used elsewhere, fires
	/// OnCurrentInvestorTotalChanged even when the value doesn't change.
	/// </summary>
	public double CurrentInvestorTotal 
	{
		get { return _currentInvestorTotal; }
		set { 
			_currentInvestorTotal = value;
			if (OnCurrentInvestorTotalChanged != null)
				OnCurrentInvestorTotalChanged();
		}
	}
		
	private double _lifeTimeInvestorsEarned = 0;
	/// <summary>
	/// Only loading, resets, AwardInvestors and AddSharesBonus change it. CalculateNewInvestors
	/// subtracts it so that shares already earned are not granted again.
	/// </summary>
	public double LifeTimeInvestorsEarned 
	{
		get { return _lifeTimeInvestorsEarned; }
		private set {
			_lifeTimeInvestorsEarned = value;
			if(OnLifeTimeInvestorsChanged != null)
				OnLifeTimeInvestorsChanged();
		}
	}

	private double _investorsGainedOnRestart = 0;
	public double InvestorsGainedOnRestart
	{
		get { return _investorsGainedOnRestart; }
		set
		{
			_investorsGainedOnRestart = value;
		}
	}

	/// <summary>
	/// Example: 100 shares with a Bonus of 2 give a modifier of 200.
	/// </summary>
	public double InvestorModifier
	{
		get { return CurrentInvestorTotal * Bonus; }
	}

	private double _bonus = 0;
	public double Bonus
	{
		get{return _bonus;}
		set{_bonus = value;}
	}

	/// <summary>
	/// Example: 30 pending shares with a Bonus of 2 give 60, which OnSellShares shows followed by a
	/// percent sign.
	/// </summary>
	public double InvestorRestartPercent
	{
		get{return InvestorsGainedOnRestart * Bonus;}
	}

	#endregion

	public static InvestorManager Instance
	{
		get
		{
			// Found in the scene on first use and then cached. While none exists the result is
			// null and the search repeats on every access.
			if(_instance == null)
				_instance = GameObject.FindObjectOfType<InvestorManager>();
			return _instance;
		}
	}

	void Update()
	{
		CalculateNewInvestors();
		UpdateDisplay();
	}
	
	public Dictionary<string, object> ToDictionary()
	{
		Dictionary<string, object> results = new Dictionary<string, object>();
		results.Add("CurrentInvestorTotal", CurrentInvestorTotal);
		results.Add("LifeTimeInvestorsEarned", LifeTimeInvestorsEarned);
		results.Add("InvestorsGainedOnRestart", InvestorsGainedOnRestart);
		
		// Each list item adds its own entry to the shared upgradeInfo map, so all upgrades are
		// saved as one nested dictionary.
		if(listController != null && listController.Items != null)
		{
			List<DCListItem> items = listController.ListItems;
			Dictionary<string, object> upgradeInfo = new Dictionary<string, object>();
            for (int i = 0; i < items.Count; i++)
            {
                items[i].ToDictionary(upgradeInfo);
            }
			results.Add("InvestorUpgrades", upgradeInfo);
		}
		
		return results;
	}
	
	public void FromDictionary( Dictionary<string, object> data )
	{
		object value = null;
		if(data.TryGetValue("CurrentInvestorTotal", out value))
			CurrentInvestorTotal = JSONTools.ReadDouble(value);
		
		if(data.TryGetValue("LifeTimeInvestorsEarned", out value))
			LifeTimeInvestorsEarned = JSONTools.ReadDouble(value);

		if(data.TryGetValue("InvestorsGainedOnRestart", out value))
			InvestorsGainedOnRestart = JSONTools.ReadDouble(value);
		
		if(data.TryGetValue ("InvestorUpgrades", out value))
		{
			Dictionary<string, object> dict = value as Dictionary<string, object>;
			// Each investment reads the entry saved under its own ObjectId.
			object investmentInfo = null;
			for(int i = 0; i < m_investments.Count; i++)
			{
				if(dict.TryGetValue(m_investments[i].ObjectId, out investmentInfo))
				{
					m_investments[i].FromDictionary(investmentInfo as Dictionary<string, object>);
					// Bought upgrades are replayed with prePurchased true, so the game controller
					// reapplies them without analytics or PurchaseMade.
					if(m_investments[i].IsPurchased)
					{
						InvestorUpgradePurchased(m_investments[i], true);
					}
				}
			}

			// Fills the visible cells in order with investments that are not yet bought. Example
			// with investments 0 to 4, where 1 and 2 are bought, and three cells: the cells get 0,
			// 3 and 4, and currentIndex ends at 5. A cell left without an investment stays hidden.
			int currentIndex = 0;
			for(int i = 0; i < listController.Items.Count; ++i)
			{
				((DCListObjectController)listController.Items[i]).Hide();
				for(; currentIndex < m_investments.Count; ++currentIndex)
				{
					if(m_investments[currentIndex].IsPurchased)
						continue;
					((DCListObjectController)listController.Items[i]).SetData(m_investments[currentIndex]);
					// The break skips the for loop's own increment, so this step moves past the
					// investment just assigned.
					++currentIndex;
					break;
				}
			}

			// Tells the list controller which investment is the next one not yet placed in a cell.
			listController.CurrentIndex = currentIndex;
			SetCellsToShow();
		}
	}

	private List<DCListItem> m_investments = new List<DCListItem>();

	public void Setup(List<object> data)
	{
		if(listController != null && data != null)
		{
			for(int i = 0; i < data.Count; ++ i)
			{
				Dictionary<string, object> itemData = data[i] as Dictionary<string, object>;
				DCListItem item = new DCListItem();
				item.SetData(itemData);
				// Index is the item's position in data; the DCListItem overload of
				// InvestorUpgradePurchased reports it plus one to analytics.
				item.Index = i;
				m_investments.Add(item);
			}
			listController.SetupListCells(m_investments);
		}
	}
	
	public void HardReset() 
	{
		CurrentInvestorTotal = 0;
		InvestorsGainedOnRestart = 0;
		LifeTimeInvestorsEarned = 0;
		// Unlike Reset, this also clears every share counter, and the lifetime setter fires its
		// callback.
		Bonus = SettingsManager.Instance.StartingInvestorBonus;
		
		if(listController != null)
		{
			listController.ResetListCells(false);
		}
	}
	
	public void InvestorUpgradePurchased(IListItem upgrade, bool prePurchased = false)
	{
		ClickerGameController.Instance.UpgradePurchased(upgrade, prePurchased);

		if( prePurchased == false && listController != null && listController.Items != null )
		{
			// Analytics gets a position only when the upgrade is found among the list items, but
			// PurchaseMade fires either way.
			int itemIndex = listController.Items.IndexOf( upgrade );
			if( itemIndex >= 0 )
			{
				ClickerAnalytics.Instance.ReportShareShopPurchase( itemIndex + 1 );
			}
			if( PurchaseMade != null )
				PurchaseMade();
		}
	}
	
	public void InvestorUpgradePurchased(DCListItem upgrade, bool prePurchased = false)
	{
		ClickerGameController.Instance.UpgradePurchased(upgrade, prePurchased);

		if( prePurchased == false )
		{
			ClickerAnalytics.Instance.ReportShareShopPurchase( upgrade.Index + 1 );
			if(PurchaseMade != null)
				PurchaseMade();
		}
	}
	
	public void OnSellShares()
	{	
		// Three cases, tested in order: fewer than 5 pending shares, pending shares of at least a
		// quarter of current shares, or neither. Example with 100 current shares: 30 pending
		// reaches 25 and gets the plain confirmation with the bonus line, while 20 pending gets
		// the 25 percent warning. All three confirm into SellShares.
		if(InvestorsGainedOnRestart < 5)
		{
			string titleMessage = LocalizationManager.Instance.GetLocalizedText("Dialog_5_Share_Min_Title", "Gain Shares");
			string description = LocalizationManager.Instance.GetLocalizedText("Dialog_5_Share_Min_Description", "You should wait until you gain atleast 5 shares before resetting.  \nReset Anyways?");
			
			PopupDialog.Instance.ShowYesNoDialog(titleMessage, description, null, SellShares, false, ClickerSound.critterKillVox);
		}
		else if(InvestorsGainedOnRestart >= CurrentInvestorTotal/4)
		{
			string titleMessage = LocalizationManager.Instance.GetLocalizedText("Dialog_Sell_Shares_Confirm_Title", "Gain Shares");
			string description = LocalizationManager.Instance.GetLocalizedText("Dialog_Sell_Shares_Confirm_Description", "You are about to gain {0} shares.  This will reset your progress, but it's worth it!");
			string bonus = LocalizationManager.Instance.GetLocalizedText("Dialog_Sell_Shares_Percent", "Claiming will increase your profits by");
			bonus = bonus + " " +ClickerHelpers.PrettyPrintDouble(InvestorRestartPercent, 0)+"%";
			description = string.Format(description, ClickerHelpers.PrettyPrintDouble(InvestorsGainedOnRestart, 2).ToString());
			
			PopupDialog.Instance.ShowYesNoDialog(titleMessage, description, bonus, SellShares, false, ClickerSound.critterKillVox);
		}
		else
		{
			string titleMessage = LocalizationManager.Instance.GetLocalizedText("Dialog_25_Percent_Min_Shares_Title", "Gain Shares");
			string description = LocalizationManager.Instance.GetLocalizedText("Dialog_25_Percent_Min_Shares_Description", "You should wait until you gain at least 25% of your current shares before resetting.  \nReset Anyways?");
			
			PopupDialog.Instance.ShowYesNoDialog(titleMessage, description, null, SellShares, false, ClickerSound.critterKillVox);
		}
	}

	private void SellShares()
	{
		ClickerGameController.Instance.SharesSold();

		ClickerAnalytics.Instance.ReportShareClaim();
	}
	
	public void Reset() 
	{
		if(listController != null)
			listController.ResetListCells(false);
		Bonus = SettingsManager.Instance.StartingInvestorBonus;
	}

	public void Refresh()
	{
		if(listController != null)
			listController.Refresh();
	}
	
	public void AwardInvestors() 
	{
		// Example: 40 current, 60 lifetime and 10 pending become 50 and 70, and pending returns to
		// 0.
		CurrentInvestorTotal += InvestorsGainedOnRestart;
		LifeTimeInvestorsEarned += InvestorsGainedOnRestart;
		InvestorsGainedOnRestart = 0;
	}

	/// <summary>
	/// Calculates the new investors.  Called in update.
	/// </summary>
	private void CalculateNewInvestors()
	{
		// While cash is at or below the starting amount, nothing is pending.
		if( ClickerGameController.Instance.CurrentCashTotal <= ClickerGameController.StartingCashAmount )
		{ 
			InvestorsGainedOnRestart = 0;
			return;
		}

		// Example: lifetime earnings of 10^15 give 150 × sqrt(100) = 1500. Subtracting 1000 shares
		// already earned leaves 500, and 2 unlocked games at 1 share each bring it to 502.
		double newInvestors = 150 * Math.Sqrt( ClickerGameController.Instance.LifeTimeEarnings / Math.Pow( 10, 13 ) ) - LifeTimeInvestorsEarned;

		if ( newInvestors < 0 )
		{
			newInvestors = 0;
		}

		newInvestors += LevelUpObjectManager.Instance.GamesUnlocked * humansAwardedPerRoom;

		// Max stops the pending amount from dropping. It falls back to 0 only through the early
		// return above, HardReset or AwardInvestors.
		InvestorsGainedOnRestart = Math.Max( InvestorsGainedOnRestart, newInvestors );
	}

	/// <summary>
	/// Awards bonus shares.
	/// </summary>
	/// <param name="shares">Shares.</param>
	public void AddSharesBonus(double shares)
	{
		// Bonus shares count toward the lifetime total as well, which lowers the formula's later
		// result by the same amount, down to zero.
		CurrentInvestorTotal += shares;
		
		LifeTimeInvestorsEarned += shares;
		if(onSharesAdded != null)
			onSharesAdded();
	}
		
	/// <summary>
	/// Updates the display.
	/// </summary>
	private void UpdateDisplay()
	{
	}
		
	/// <summary>
	/// Removes shares to purchase investor items.
	/// </summary>
	/// <returns><c>true</c>, if investors was removed, <c>false</c> otherwise.</returns>
	/// <param name="value">Value.</param>
	public bool RemoveInvestors(double value)
	{
		bool result = false;
		// An equal amount is allowed, so the total can reach exactly 0. When shares are short,
		// nothing changes and no event fires.
		if(CurrentInvestorTotal >= value)
		{
			CurrentInvestorTotal -= value;
			if(onSharesRemoved != null)
				onSharesRemoved();
			result = true;
		}
		
		return result;
	}
	
	public void UpgradeInvestorBonus(IListItem upgrade)
	{
		// Bonuses add up across upgrades, and then the level-up manager refreshes its cells.
		Bonus += upgrade.Reward;
		LevelUpObjectManager.Instance.ForceCellUpdates();
	}

	public void SetCellsToShow()
	{
		if(listController != null && listController.Items != null)
		{
			// Example: with cellAmountToShow at 15, the first 15 unbought cells in list order are
			// shown and every later or bought cell is hidden. Items of other types are left
			// unchanged.
			int cellsLeftToBeSet = cellAmountToShow;
			List<IListItem> items = listController.Items;
			if ( items != null )
			{
				for ( int i = 0; i < items.Count; i++ )
				{
					if ( items[i] is DCListObjectController )
					{
						DCListObjectController cell = items[i] as DCListObjectController;
						if ( cell.IsPurchased == false && cellsLeftToBeSet > 0 )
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
	}
}

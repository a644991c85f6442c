/*
 * Every five seconds of frame time, this recomputes whether a HUD toggle should show its ready
 * state and writes the result to the DCToggle's ReadyEnabled. ReadyType chooses the test: an ad
 * boost not yet active, an affordable room upgrade or gold item, or a worthwhile restart or
 * affordable investor. The DCToggle is fetched in Start, so Update relies on it being present from
 * then on.
 */
using UnityEngine;

[RequireComponent( typeof( DCToggle ) )]
public class HUDButtonReadyState : MonoBehaviour {
	public ReadyTypes	ReadyType;

	private DCToggle	m_button;
	/// <summary>
	/// Accumulates frame time and resets to zero once it reaches 5, so the first check runs only
	/// after about five seconds, not on the first frame.
	/// </summary>
	private float		m_timer;

	public enum ReadyTypes {
		AdBoost,
		RoomUpgrades,
		Mutants,
		GoldBoosts
	}

	void Start() {
		m_button = GetComponent<DCToggle>();
	}

	void Update() {
		m_timer += Time.deltaTime;
		if ( m_timer < 5.0f ) {
			return;
		}
		m_timer = 0.0f;

		// Starts from the toggle's current value, so a ReadyType missing from the switch leaves
		// the state unchanged.
		bool ready = m_button.ReadyEnabled;
		switch ( ReadyType ) {
		case ReadyTypes.AdBoost:
			ready = AdBoostManager.Instance.CurrentMultiplier == 1;
			break;

		case ReadyTypes.RoomUpgrades:
			ready = this.IsAnyPurchasable( UpgradesManager.Instance.listController.ListItems, ClickerGameController.Instance.CurrentCashTotal );
			break;

		case ReadyTypes.Mutants:
			var investorManager = InvestorManager.Instance;
			// Example: with CurrentInvestorTotal 100, at least 25 investors gained on restart make
			// it ready. A gain of zero never counts, even when the total is zero.
			ready = investorManager.InvestorsGainedOnRestart != 0 && investorManager.InvestorsGainedOnRestart >= investorManager.CurrentInvestorTotal / 4f;
			ready |= this.IsAnyInvestorPurchasable( investorManager.listController.Items, investorManager.CurrentInvestorTotal );
			break;

		case ReadyTypes.GoldBoosts:
			ready = this.IsAnyPurchasable( ShopManager.Instance.listController.Items, ClickerGameController.Instance.CurrentGoldTotal );
			break;
		}

		m_button.ReadyEnabled = ready;
	}

	private bool IsAnyPurchasable( System.Collections.Generic.List<DCListItem> items, double currency ) {
		if ( items == null || items.Count == 0 ) {
			return false;
		}

		foreach ( var item in items ) {
			// Returns at the first unpurchased item whose price is at most the currency. A null or
			// empty list gives false.
			if ( !item.IsPurchased && item.Price <= currency ) {
				return true;
			}
		}
		return false;
	}

	private bool IsAnyPurchasable( System.Collections.Generic.List<IListItem> items, double currency ) {
		if ( items == null || items.Count == 0 ) {
			return false;
		}

		foreach ( var item in items ) {
			if ( !item.IsPurchased && item.Price <= currency ) {
				return true;
			}
		}
		return false;
	}

	private bool IsAnyInvestorPurchasable( System.Collections.Generic.List<IListItem> items, double currency ) {
		if ( items == null || items.Count == 0 ) {
			return false;
		}

		foreach ( var item in items ) {
			var investor = item as DCInvestorObjectController;
			// An investor counts only when both its LockedPrice and its Price fit within the
			// currency.
			if ( !investor.IsPurchased && investor.LockedPrice <= currency && investor.Price <= currency ) {
				return true;
			}
		}
		return false;
	}
}

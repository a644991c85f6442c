/*
 * Collects gameplay counters and timestamps, persists them in one dictionary under the Analytics
 * storage key, and sends analytics events built from them. Start loads the stored values, hooks
 * Save to the storage flush and sends a user info event. It then schedules ReportLastActiveMinute
 * every minute, which reports and then resets the per-minute counters. Gameplay code calls the
 * Record and Report methods, and the progress events share timing, progress and behaviour fields
 * added by three helpers. Most property getters read trackedValues without calling Load, so they
 * rely on Load having run first.
 */
using System;
using System.Collections.Generic;
using MelriLor.Core.Storage;
using UnityEngine;

public class ClickerAnalytics : MonoBehaviour {
	/// <summary>
	/// Used as both the first delay and the repeat period of ReportLastActiveMinute.
	/// </summary>
	private float REPORTING_INTERVAL_SECONDS = 60; // one minute
	/// <summary>
	/// All persisted counters and timestamps keyed by name, plus GoldShop_ purchase counts per shop
	/// position. Stays null until Load runs.
	/// </summary>
	private Dictionary<string, MelriLor.Core.Storage.Value> trackedValues;
	private static ClickerAnalytics _instance;
	
	
	// Use this for initialization
	void Start () {
		// ClickerAnalytics will only be initialized once everything in the game is set up AND the user has been around. This means
		// the following variables can all be set to the initial value if they're not set.
		var now = DateTime.Now;
		// The InitialTimeStamp getter runs Load, so trackedValues exists before
		// ShareClaimTimeStamp is read. A missing value reads as DateTime.MinValue, so each stamp
		// is set only when none is stored yet.
		if(InitialTimeStamp == DateTime.MinValue) InitialTimeStamp = now;
		if(ShareClaimTimeStamp == DateTime.MinValue) ShareClaimTimeStamp = now;
		
		Load();
		// Each flush writes the whole dictionary, including defaults the getters inserted.
		KeyValueStorage.OnBeforeFlushed += Save;
		SendEvent( MelriLor.Analytics.Analytics.UserInfoEvent() );
		// The first report comes one interval after Start, then one per interval.
		InvokeRepeating("ReportLastActiveMinute",REPORTING_INTERVAL_SECONDS,REPORTING_INTERVAL_SECONDS);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Only the first call loads; later calls return at once, so values changed since then are
	/// never overwritten by the stored copy.
	/// </summary>
	private void Load() {
		if (this.trackedValues != null) 
			return;
		
		trackedValues = new Dictionary<string, Value>();
		DictionaryValue storedValues;
		// Copies each stored entry into a fresh dictionary. With nothing stored it stays empty,
		// and the getters supply defaults.
		if( KeyValueStorage.TryGetKeyValue<DictionaryValue>("Analytics", out storedValues ) ) {
			foreach( string key in storedValues.Keys ) {
				trackedValues[key] = storedValues[key];
			}
		}
	}
	
	private void Save() {
		KeyValueStorage.SetDictionary("Analytics", trackedValues);
	}
	
	public static ClickerAnalytics Instance {
		get {
			if (ClickerAnalytics._instance == null) {
				// Searched for in the scene and cached. It stays null if no such component exists,
				// and the next call searches again.
				ClickerAnalytics._instance = GameObject.FindObjectOfType<ClickerAnalytics>();
			}
			return ClickerAnalytics._instance;
		}
	}
	
	public DateTime InitialTimeStamp {
		get {
			Load();
			Value result;
			// A missing value is stored as its default so the next flush saves it; every counter
			// getter below repeats this pattern.
			if( !trackedValues.TryGetValue("InitialTimeStamp", out result ) ) {
				result = DateTime.MinValue;
				trackedValues["InitialTimeStamp"] = result;
			}
			return (DateTime) result;
		}
		set {
			trackedValues["InitialTimeStamp"] = value;
		}
	}
	
	public int GameRealTimeSeconds {
		// Real seconds since the first recorded start, rounded by Convert.ToInt32 to a whole
		// second.
		get { return Convert.ToInt32( (DateTime.Now - InitialTimeStamp).TotalSeconds ); }
	}
	
	public int ActiveMinute {
		get {
			Value result;
			if( !trackedValues.TryGetValue("ActiveMinute", out result ) ) {
				// Minute numbering starts at 1, so the first periodic report is active minute 1.
				result = 1;
				trackedValues["ActiveMinute"] = result;
			}
			return (int) result;
		}
		set {
			trackedValues["ActiveMinute"] = value;
		}
	}
	public int LevelUpsActiveMinute {
		get {
			Value result;
			if( !trackedValues.TryGetValue("LevelUpsActiveMinute", out result ) ) {
				result = 0;
				trackedValues["LevelUpsActiveMinute"] = result;
			}
			return (int) result;
		}
		set {
			trackedValues["LevelUpsActiveMinute"] = value;
		}
	}
	public int TapsActiveMinute {
		get {
			Value result;
			if( !trackedValues.TryGetValue("TapsActiveMinute", out result ) ) {
				result = 0;
				trackedValues["TapsActiveMinute"] = result;
			}
			return (int) result;
		}
		set { 
			trackedValues["TapsActiveMinute"] = value;
		}
	}
	public int SessionCount {
		get { 
			Load();
			Value result;
			if( !trackedValues.TryGetValue("SessionCount", out result ) ) {
				result = 0;
				trackedValues["SessionCount"] = result;
			}
			return (int) result;
		}
		set { 
			trackedValues["SessionCount"] = value;
		}
	}
	public int ShareClaimCount {
		get {
			Value result;
			if( !trackedValues.TryGetValue("ShareClaimCount", out result ) ) {
				result = 0;
				trackedValues["ShareClaimCount"] = result;
			}
			return (int) result;
		}
		set {
			trackedValues["ShareClaimCount"] = value;
		}
	}

	public DateTime ShareClaimTimeStamp {
		get {
			Value result;
			if( !trackedValues.TryGetValue("ShareClaimTimeStamp", out result ) ) {
				result = DateTime.MinValue;
				trackedValues["ShareClaimTimeStamp"] = result;
			}
			return (DateTime) result;
		}
		set {
			trackedValues["ShareClaimTimeStamp"] = value;
		}
	}
	
	public int ShareClaimActiveMinute {
		get {
			Value result;
			if( !trackedValues.TryGetValue("ShareClaimActiveMinute", out result ) ) {
				result = 0;
				trackedValues["ShareClaimActiveMinute"] = result;
			}
			return (int) result;
		}
		set {
			trackedValues["ShareClaimActiveMinute"] = value;
		}
	}

	public int LastShareClaimRealTimeSeconds {
		get { return Convert.ToInt32( (DateTime.Now - ShareClaimTimeStamp).TotalSeconds ); }
	}

	public int LastShareClaimActiveTimeSeconds {
		// Active minutes since the last share claim, in seconds. For example, ActiveMinute 12 with
		// the claim at minute 5 gives (12 - 5) * 60 = 420.
		get { return (ActiveMinute - ShareClaimActiveMinute) * 60; }
	}
	
	// total IAP's
	public int RealMoneyPurchaseCount {
		get { 
			Value result;
			if( !trackedValues.TryGetValue("RealMoneyPurchaseCount", out result ) ) {
				result = 0;
				trackedValues["RealMoneyPurchaseCount"] = result;
			}
			return (int) result;
		}
		set { 
			trackedValues["RealMoneyPurchaseCount"] = value;
		}
	}
	
	// total wheel spins
	public int WheelSpinCount {
		get { 
			Value result;
			if( !trackedValues.TryGetValue("WheelSpinCount", out result ) ) {
				result = 0;
				trackedValues["WheelSpinCount"] = result;
			}
			return (int) result;
		}
		set { 
			trackedValues["WheelSpinCount"] = value;
		}
	}
	
	/// <summary>
	/// Timing fields shared by the periodic and progress events; the since World Reset values
	/// measure from the last ReportShareClaim.
	/// </summary>
	private void AddTimingInformation(MelriLor.Analytics.AnalyticEvent ae) {
		ae.AddInt("ov:Active Minute #", this.ActiveMinute);		
		ae.AddInt("Active Time since World Reset", this.LastShareClaimActiveTimeSeconds);
		ae.AddInt("ov:Real Time", this.GameRealTimeSeconds);
		ae.AddInt("Real Time since World Reset", this.LastShareClaimRealTimeSeconds);
		ae.AddInt("ov:App Session Count", this.SessionCount);
		ae.AddInt("ov:Share Claim Count", this.ShareClaimCount);
	}
	
	/// <summary>
	/// Snapshots earnings, investor figures and comma-joined purchase states for each list of
	/// unlockables.
	/// </summary>
	private void AddProgressPerformanceInformation(MelriLor.Analytics.AnalyticEvent ae) {
		ae.Add<double>("Lifetime Earnings", ClickerGameController.Instance.LifeTimeEarnings );
		ae.AddDouble("Mutants", Math.Round(InvestorManager.Instance.CurrentInvestorTotal,2) );
		ae.AddDouble("Humans", Math.Round(InvestorManager.Instance.InvestorsGainedOnRestart,2) );
		ae.AddDouble("Bonus Per Mutant", InvestorManager.Instance.Bonus );
		
		List<string> levelups = new List<string>();
		int maxUnlockedRoom = 0;
		if (LevelUpObjectManager.Instance.listControllers != null) {
			for (int i = 0; i < LevelUpObjectManager.Instance.listControllers.Count; i++) {
				if (LevelUpObjectManager.Instance.listControllers[i].Items != null) {
					List<IListItem> items = LevelUpObjectManager.Instance.listControllers[i].Items;
					for (int j = 0; j < items.Count; j++) {
						// Every item in these lists is cast to LevelupObjectController, so any
						// other item type throws InvalidCastException.
						LevelupObjectController levelupObject = (LevelupObjectController)items[j];
						// Bought items add their level and count towards Max Unlocked Room, and
						// unbought ones add "-1". For example, three items with the first two
						// bought at levels 3 and 1 give "3,1,-1" and a max of 2.
						if(levelupObject.IsPurchased) {
							maxUnlockedRoom++;
							levelups.Add(levelupObject.CurrentGameLevel.level.ToString());
						} else {
							levelups.Add("-1");
						}
					}
				}
			}
		}
		ae.AddString("Room Unlocks", string.Join(",",levelups.ToArray()) );
		ae.AddString("Max Unlocked Room", maxUnlockedRoom.ToString() );
		
		levelups = new List<string>();
		DCListController list = UpgradesManager.Instance.listController;
		if (list != null && list.ListItems != null) {
			List<DCListItem> items = list.ListItems;
			for (int i = 0; i < items.Count; i++) {
				levelups.Add(items[i].IsPurchased ? "1" : "0");
			}
		}
		ae.AddString("Unlocks", string.Join(",",levelups.ToArray()) );
		
		levelups = new List<string>();
		list = InvestorManager.Instance.listController;
		if (list != null && list.ListItems != null) {
			List<DCListItem> items = list.ListItems;
			for (int i = 0; i < items.Count; i++) {
				levelups.Add(items[i].IsPurchased ? "1" : "0");
			}
		}
		ae.AddString("Mutant Perk Unlocks", string.Join(",",levelups.ToArray()) );
		
		levelups = new List<string>();
		ItemListController shopList = ShopManager.Instance.listController;
		if (shopList != null && shopList.Items != null) {
			List<IListItem> items = shopList.Items;
			for (int i = 0; i < items.Count; i++) {
				Value result;
				// Keys are 1-based, matching the position passed to ReportGoldShopPurchase, and
				// hold how many times that item was bought.
				if( trackedValues.TryGetValue("GoldShop_" + (i+1), out result ) ) {
					levelups.Add(result.ToString());
				} else {
					levelups.Add("0");
				}
			}
		}
		ae.AddString("Gold Shop Unlocks", string.Join(",",levelups.ToArray()) );
		
		levelups = new List<string>();
		var casinoControllers = CasinoManager.Instance.casinoControllers;
		// Entries with no Casino are skipped, so the joined string can be shorter than the list.
		for(int i = 0; i < casinoControllers.Count; i ++) {
			if (casinoControllers[i].Casino != null) {
				levelups.Add(casinoControllers[i].Casino.IsPurchased ? "1" : "0");
			}
		}
		ae.AddString("Area Unlocks", string.Join(",",levelups.ToArray()) );
	}
	
	private void AddUserBehaviorInformation(MelriLor.Analytics.AnalyticEvent ae) {
		ae.AddInt("ov:Real Money Purchase Count", this.RealMoneyPurchaseCount );
		ae.AddInt("Tap Count over last active minute", this.TapsActiveMinute );
		ae.AddInt("ov:Total Wheel Spins", this.WheelSpinCount );
	}
	
	private void SendEvent(MelriLor.Analytics.AnalyticEvent ae) {
		ae.Send();
	}

	
	// reporting events for overview section
	private void ReportLastActiveMinute() {
		MelriLor.Analytics.AnalyticEvent ae = new MelriLor.Analytics.AnalyticEvent("ActiveMinute");
		AddTimingInformation(ae);
		AddProgressPerformanceInformation(ae);
		AddUserBehaviorInformation(ae);
		ae.AddInt("Level Ups Last Active Minute", this.LevelUpsActiveMinute );
		// Sent before the counters change, so the event carries the minute just ended. Afterwards
		// the minute number advances and the level-up and tap counts restart at 0.
		SendEvent(ae);
		ActiveMinute++;
		LevelUpsActiveMinute = 0;
		TapsActiveMinute = 0;
	}
	
	public void ReportMachineLevelup(LevelupObjectController currentLevelupObject, GameLevel gameLevel) {
		// Counted even when no event is sent.
		this.LevelUpsActiveMinute++;
		MelriLor.Analytics.AnalyticEvent ae = this.GetBaseProgressMadeEvent();
		int position = FindMachinePosition(currentLevelupObject);
		// FindMachinePosition returns 0 only when the lists hold no items, so that is the only
		// case with no event.
		if(position > 0) {
			ae.AddString("Progress Type", "Room Level");
			ae.AddString("Progress Value", position + "," + gameLevel.level );
			SendEvent(ae);
		}
	}
	
	public void ReportUpgradeShopPurchase(int position) {
		MelriLor.Analytics.AnalyticEvent ae = this.GetBaseProgressMadeEvent();
		ae.AddString("Progress Type", "Room Perks");
		ae.AddInt("Progress Value", position );
		SendEvent(ae);
	}
	
	public void ReportShareShopPurchase(int position) {
		MelriLor.Analytics.AnalyticEvent ae = this.GetBaseProgressMadeEvent();
		ae.AddString("Progress Type", "Mutant Perks");
		ae.AddInt("Progress Value", position );
		SendEvent(ae);
	}
	
	public void ReportGoldShopPurchase(int position) {
		// The stored count is updated before the event is built, so its Gold Shop Unlocks field
		// already includes this purchase.
		int buyCount = 0;
		string key = "GoldShop_" + position;
		Value result;
		if( trackedValues.TryGetValue( key, out result ) ) {
			buyCount = (int) result;
		}
		buyCount++;
		trackedValues[key] = buyCount;
		
		MelriLor.Analytics.AnalyticEvent ae = this.GetBaseProgressMadeEvent();
		ae.AddString("Progress Type", "Gold Shop");
		ae.AddInt("Progress Value", position );
		SendEvent(ae);
	}
	
	public void ReportCasinoPurchase(int position) {
		MelriLor.Analytics.AnalyticEvent ae = this.GetBaseProgressMadeEvent();
		ae.AddString("Progress Type", "Area");
		ae.AddInt("Progress Value", position );
		SendEvent(ae);
	}
	
	public void ReportShareClaim() {
		// Incremented first so the event reports the new claim count. Its since World Reset fields
		// still measure from the previous claim, because the marks are reset only after sending.
		ShareClaimCount++;
		MelriLor.Analytics.AnalyticEvent ae = this.GetBaseProgressMadeEvent();
		ae.AddString("Progress Type", "World Reset");
		ae.AddDouble("Progress Value", Math.Round(InvestorManager.Instance.LifeTimeInvestorsEarned,2) );
		SendEvent(ae);
		ShareClaimActiveMinute = ActiveMinute;
		ShareClaimTimeStamp = DateTime.Now;
	}

	private MelriLor.Analytics.AnalyticEvent GetBaseProgressMadeEvent() {
		MelriLor.Analytics.AnalyticEvent ae =  new MelriLor.Analytics.AnalyticEvent("ProgressMade");
		AddTimingInformation(ae);
		AddProgressPerformanceInformation(ae);
		AddUserBehaviorInformation(ae);
		return ae;
	}
	
	public void ReportSessionStart() {
		// SessionCount's getter runs Load, so this works even if called before Start has loaded
		// the values.
		SessionCount++;
		MelriLor.Analytics.AnalyticEvent ae =  new MelriLor.Analytics.AnalyticEvent("SessionStart");
		SendEvent(ae);
	}
	
	public void ReportSessionStop() {
		MelriLor.Analytics.AnalyticEvent ae =  new MelriLor.Analytics.AnalyticEvent("SessionStop");
		SendEvent(ae);
	}

	public void ReportPushOpened( bool isLocal ) {
		MelriLor.Analytics.AnalyticEvent ae =  new MelriLor.Analytics.AnalyticEvent("Push Opened");
		ae.Add( "IsLocal", isLocal ? 1 : 0 );
		SendEvent(ae);
	}
	
	// real purchases
	public void ReportRealPurchase(string productId,int pricingTier,string receipt) {
		// Incremented before the event is built, so PurchaseCount includes this purchase. The
		// timing fields below repeat AddTimingInformation without the progress and behaviour
		// fields.
		RealMoneyPurchaseCount++;
		MelriLor.Analytics.AnalyticEvent ae =  new MelriLor.Analytics.AnalyticEvent("Real Purchase Success");
		ae.AddString("IAP Name",productId);
		ae.AddInt("IAP Pricing Tier",pricingTier);
		// Verified Status and Security Score are sent as 0 on every purchase.
		ae.AddInt("Verified Status",0);
		ae.AddString("Receipt",receipt);
		ae.AddInt("Security Score",0);
		
		ae.AddInt("ov:PurchaseCount", RealMoneyPurchaseCount);
		
		// timing information
		ae.AddInt("ov:Active Minute #", ActiveMinute);		
		ae.AddInt("Active Time since World Reset", LastShareClaimActiveTimeSeconds);
		ae.AddInt("ov:Real Time", GameRealTimeSeconds);
		ae.AddInt("Real Time since World Reset", LastShareClaimRealTimeSeconds);
		ae.AddInt("ov:App Session Count", SessionCount);
		ae.AddInt("ov:Share Claim Count", ShareClaimCount);
		
		SendEvent( ae );
	}
	
	// reporting events for funnel metrics
	public void ReportMachineFunnel(LevelupObjectController currentLevelupObject) {
		int position = FindMachinePosition(currentLevelupObject);
		// Same rule as ReportMachineLevelup: an event is skipped only when the lists hold no
		// items. Branch and Version are fixed values.
		if(position > 0) {
			MelriLor.Analytics.AnalyticEvent ae = new MelriLor.Analytics.AnalyticEvent("funnel.room");
			ae.AddInt("Progression", position );
			ae.AddInt("Branch", 0 );
			ae.AddInt("Version", 1 );
			SendEvent( ae );
		}
	}
	
	public void ReportNUFFunnel(int position) {
		MelriLor.Analytics.AnalyticEvent ae = new MelriLor.Analytics.AnalyticEvent("funnel.nuf");
		ae.AddInt("Progression", position );
		ae.AddInt("Branch", 0 );
		ae.AddInt("Version", 1 );
		SendEvent( ae );
	}
	
	public void RecordTap() {
		this.TapsActiveMinute++;
	}
	
	public void RecordWheelSpin() {
		this.WheelSpinCount++;
	}
	
	// SUPPORT METHODS
	
	private int FindMachinePosition(LevelupObjectController currentLevelupObject) {
		// Counts items across all lists in order until one Equals the target, giving a 1-based
		// position. For example, lists of 4 and 3 items with the target second in the second list
		// give 4 + 2 = 6. If none matches, the result is the total item count.
		int gameloc = 0;
		bool found = false;		
		if (LevelUpObjectManager.Instance.listControllers != null) {
			for (int i = 0; i < LevelUpObjectManager.Instance.listControllers.Count; i++) {
				if (LevelUpObjectManager.Instance.listControllers[i].Items != null) {
					List<IListItem> items = LevelUpObjectManager.Instance.listControllers[i].Items;
					for (int j = 0; j < items.Count; j++) {
						LevelupObjectController levelupObject = (LevelupObjectController)items[j];
						gameloc++;
						if(levelupObject.Equals(currentLevelupObject)) {
							found = true;
							break;
						}
					}
					// Also leaves the outer loop, so gameloc stops at the match.
					if(found) {
						break;
					}
				}			
			}
		}
		
		return gameloc;
	}
	
	public void ReportPermissions(bool internalPopupDecision, bool systemPopupDecision ){
		// Each decision is sent as 1 for allowed and 0 otherwise.
		MelriLor.Analytics.AnalyticEvent ae = new MelriLor.Analytics.AnalyticEvent("IVI_Permission");
		ae.AddInt("InternalPopupAllowed", internalPopupDecision ? 1 : 0 );
		ae.AddInt("SystemPopupAllowed", systemPopupDecision ? 1 : 0 );
		SendEvent(ae );
	}
}

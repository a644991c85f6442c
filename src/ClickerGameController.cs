/*
 * Keeps the player's cash and gold totals and coordinates loading, saving and resetting across the
 * game's singleton managers. On the first focus gain it waits for GameLoader's config data, gives
 * each config section to its manager in SetData, then restores the JSON saved under "SavedState".
 * Saving is allowed only after that restore, so an early save cannot overwrite the stored game
 * with starting values. Losing focus saves and schedules local notifications; gaining focus shows
 * the welcome-back screen and raises ApplicationActiveEvent. Cash is tracked twice: a running lerp
 * total that always grows, and a displayed total that pauses during super speed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using MelriLor.Core;
using MelriLor.Core.Storage;

using MiniJsonEL;
using Achievements;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Other code reaches this through the lazy Instance lookup. SaveData, RestoreSavedState and
/// ResetGameData use _clickerUIController without a null check, so it must be assigned before
/// loading finishes.
/// </summary>
public sealed class ClickerGameController : MonoBehaviour
{
    // Constants

    public const double StartingCashAmount = 4;
    public enum GameState {Main, Wheel, Perks, Doomsday, IAP, Settings}
    
    // Delegates

    public delegate void ChangePurchaseMulitiplier(int amount);

    /// <summary>
    /// Called with the new value every time PurchaseMulitplier is set, even to the same value, and
    /// again by ForceBuyMulitplierUpdate.
    /// </summary>
    public ChangePurchaseMulitiplier onChangePurchaseMultiplier;

    // Events

    public static Action<double> GoldChangedEvent = null;
    /// <summary>
    /// Raised at the end of ShowWelcomeBack, once per focus gain, one frame after the welcome-back
    /// screen is requested and the game is saved.
    /// </summary>
    public static Action ApplicationActiveEvent = null;
    /// <summary>
    /// Raised once, when the first load finishes in DoInitialLoadingScreenSetup. It is not raised
    /// when that load starts a doomsday tutorial instead.
    /// </summary>
    public static Action ApplicationRunningEvent = null;
    
    // Public Unity specific Members

    public GameObject loadingScreen;

    public CasinoUISelector arrowSelector;

    public ClickerUIController _clickerUIController;

    // Public Members

    public Dictionary<string, List<object>> ParseData
    {
        get
        {
            // Returns the same dictionary GameLoader built, not a copy. It is null until
            // WaitForBootstrapData has run.
            return _parseData;
        }
    }

    public string CurrentCashTotalString
    {
        get
        {
            // Formats the displayed total, which can lag behind CurrentCashLerpTotal while super
            // speed is active.
            return ClickerHelpers.PrettyPrintCash (CurrentCashTotal, 2);
        }
    }

    /// <summary>
    /// Taken from the save, or from UnityEngine.Random.seed when the save has none. Every save
    /// writes it back, so it stays fixed across sessions.
    /// </summary>
    public int EvolutionManagerSeed
    {
        get;
        private set;
    }

    public GameState State
    {
        get;
        set;
    }
    
    public double LifeTimeEarnings
    {
        get;
        set;
    }

    public int LifeTimeResets
    {
        get;
        set;
    }
    
    /// <summary>
    /// The amount shown to the player. RemoveCash checks purchases against this value.
    /// </summary>
    public double CurrentCashTotal
    {
        get;
        set;
    }
    
    /// <summary>
    /// Includes income that is not yet shown. SaveData writes this value under the
    /// "CurrentCashTotal" key.
    /// </summary>
    public double CurrentCashLerpTotal
    {
        get;
        set;
    }
    
    /// <summary>
    /// ResetGameData sets this to StartingCashAmount, not to zero.
    /// </summary>
    public double CurrentSessionCashTotal
    {
        get;
        set;
    }
    
    public double CurrentGoldTotal
    {
        get;
        set;
    }
    
    /// <summary>
    /// Set on each save and on restore. Until then it holds default(DateTime), which is
    /// DateTime.MinValue, and SecondsSinceLastSave treats that as no elapsed time.
    /// </summary>
    public DateTime LastTimeStamp
    {
        get;
        set;
    }
    
    int _purchaseMultiplier = 1;
    public int PurchaseMulitplier 
    {
        get
        {
            return _purchaseMultiplier;
        }
        set
        {
            // There is no equality check, so every assignment notifies listeners.
            _purchaseMultiplier = value; 
            
            if(onChangePurchaseMultiplier != null)
            {
                onChangePurchaseMultiplier(PurchaseMulitplier);
            }
        }
    }
    
    bool _hasBought4xWheel = false;
    public bool HasBought4xWheel
    {
        get
        {
            return _hasBought4xWheel;
        }
        set
        {
            _hasBought4xWheel = value;
        }
    }
    
    public bool HasFreeFairyGold
    {
        get;
        set;
    }
    
    public bool HasBoughtGold
    {
        get;
        set;
    }
    
    // Private Members
    
    Dictionary<string, List<object>> _parseData;
    Dictionary<string, object> _gameData;
    /// <summary>
    /// Set when LoadData starts its two coroutines and cleared at the end of RestoreSavedState.
    /// DoInitialLoadingScreenSetup waits for it to clear.
    /// </summary>
    bool _isLoadingData = false;
    /// <summary>
    /// Stays false until a saved state, or the lack of one, has been applied. Focus loss and
    /// ShowWelcomeBack skip saving until then.
    /// </summary>
    bool _safeToSave = false;
    /// <summary>
    /// True from the start of SharesSold until ResetGameData finishes. While set, AddCash ignores
    /// income.
    /// </summary>
    bool _isResetting = false;
    bool _usingDebugPushNotifications = false;
    bool _hasFreeFairyGold = false;
    /// <summary>
    /// Becomes true only after the first load and its tutorial or welcome-back step.
    /// </summary>
    bool _goodToGo = false;
    public bool GoodToGo
    {
        get {
            return _goodToGo;
        }
    }

    static ClickerGameController _instance;

    public static ClickerGameController Instance
    {
        get
        {
            // Finds the scene instance once and caches it. If none exists, the result stays null
            // and the search runs again on the next access.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<ClickerGameController>(); 
            }
            return _instance;
        }
    }

    /// <summary>
    /// Holds only the latest caller's callback. It is cleared after one call.
    /// </summary>
    System.Action<bool> _onSocialAuthenticated = null;

    LevelupObjectController _lastForceTouchedObject;
    
    // Unity Methods

    void Awake ()
    {
        // With multi-touch off, only one touch is reported as input.
        Input.multiTouchEnabled = false;
    }

    void Start ()
    {
        CurrentCashTotal = StartingCashAmount;
        // Both totals start equal, so the display and the running total agree before any save is
        // restored.
        CurrentCashLerpTotal = CurrentCashTotal;

        if(Application.platform == RuntimePlatform.Android)
        {
            // Android registers notifications at every start. Other platforms register only when a
            // restored save has the EnableNotifications tutorial complete.
            ClickerNotifications.RegisterNotification ();
        }

        // Recommended for debugging:
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

        // Activate the Google Play Games platform
        GooglePlayGames.PlayGamesPlatform.Activate();
        // The launch sign-in runs only on a first attempt or for a player who has signed in
        // successfully before.
        DoSocialSignIn(true);

        // Runs the focus-gain path at start. Because _parseData is still null, this triggers the
        // first LoadData.
        OnApplicationFocus(true);
    }
    
    void OnApplicationFocus(bool focused)
    {
        if(focused)
        {
            ClickerAnalytics.Instance.ReportSessionStart();

            //mute the playing music, then raise the volume to 0.2 after 2 seconds
            if(SoundManager.Instance != null && SoundManager.Instance.musicSource != null && SoundManager.Instance.musicSource.isPlaying)
                SoundManager.Instance.musicSource.volume = 0f;
            // Started on every focus gain, so the volume is set to 0.2 two seconds later even when
            // it was not lowered.
            StartCoroutine(MusicAwake());

			// While the first load is still pending, this calls LoadData again, and the
			// _isLoadingData guard ignores the call. Later focus gains only reload ad boost data.
			if (_parseData == null || _parseData.Count == 0)
            {			
				LoadData ();
			}
            else
            {
				AdBoostManager.Instance.ReloadData();
			}
			
			StartCoroutine(ShowWelcomeBack());
            // Force full garbage collection when we get focus:
            GC.Collect();
        }
        else
        {
            if(_safeToSave)
            {
                SaveData ();
            }

            // Reminders are rescheduled every time the app loses focus.
            SetLocalPushNotifs(0);
            ClickerAnalytics.Instance.ReportSessionStop();
        }
    }
    
    // Public Methods

    public void DoSocialSignIn(bool onLaunch = false, Action<bool> onAuthenticated = null)
    {
        _onSocialAuthenticated = onAuthenticated;
        // On launch there are three cases. Never attempted: it authenticates. Attempted and once
        // successful: it authenticates with a final argument of true. Attempted but never
        // successful: nothing happens, and the stored callback is never called. Calls made outside
        // launch always authenticate, with a final argument of false.
        bool wasSignedIn = PlayerPrefs.GetInt("GPG_HasSignedIn",0) == 1;
        bool noLoginAttempted = PlayerPrefs.GetInt("GPG_RequestedSignIn",0) == 0;

        // Do an implicit sign in for app launch
        // if it isn't a launch event, just do a regular sign-in
        if(noLoginAttempted || wasSignedIn || !onLaunch)
        {
            // Authenticate us
            GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(success => {
                // Recorded after any attempt, success or not, so a failed attempt stops later
                // launches from retrying automatically.
                PlayerPrefs.SetInt("GPG_RequestedSignIn",1);
                if(success)
                {
                    Log.Debug("Authentication succeeded");
                    PlayerPrefs.SetInt("GPG_HasSignedIn", 1);
                }
                else
                {
                    Log.Debug("Authentication failed");
                }
                if(_onSocialAuthenticated != null)
                {
                    _onSocialAuthenticated(success);
                    // Cleared after one call, so a later authentication cannot call a stale
                    // callback.
                    _onSocialAuthenticated = null;
                }
            }, wasSignedIn && onLaunch);
        }
    }
    
    public void SaveData ()
    {
        // A new dictionary is built on every save, so Add never meets a key left from an earlier
        // save.
        _gameData = new Dictionary<string, object>();
        // The lerp total is stored under the display key, so income not yet shown is kept. On
        // restore, both totals are set from it.
        _gameData.Add("CurrentCashTotal", CurrentCashLerpTotal);
        _gameData.Add("CurrentSessionCashTotal", CurrentSessionCashTotal);
        _gameData.Add("LifeTimeEarnings", LifeTimeEarnings);
        _gameData.Add("LifeTimeResets", LifeTimeResets);
        _gameData.Add("CurrentGoldTotal", CurrentGoldTotal);
        _gameData.Add("HasSeenStats", _clickerUIController.HasSeenStats);
        // Local time. It is read back into LastTimeStamp and used to work out offline earnings.
        _gameData.Add("TimeStamp", DateTime.Now);
        _gameData.Add("Bought4xWheel", HasBought4xWheel);
        _gameData.Add("FreeFairyGold", HasFreeFairyGold);
        _gameData.Add("HasBoughtGold", HasBoughtGold);
        _gameData.Add("EvolutionManagerSeed", EvolutionManagerSeed);

        LastTimeStamp = DateTime.Now;
        Log.Debug("Saving. Last time stamp: " + LastTimeStamp);

        // Each manager packs its own state into a nested dictionary. RestoreSavedState passes each
        // one back to FromDictionary under the same key.
        _gameData.Add("CasinoData", CasinoManager.Instance.ToDictionary());
        _gameData.Add("InvestorData", InvestorManager.Instance.ToDictionary());
        _gameData.Add("UpgradeData", UpgradesManager.Instance.ToDictionary());
        _gameData.Add("LevelupObjectData", LevelUpObjectManager.Instance.ToDictionary());
        _gameData.Add("BoostData", AdBoostManager.Instance.ToDictionary());
        _gameData.Add("ShopData", ShopManager.Instance.ToDictionary());
        _gameData.Add("TutorialData", TutorialManager.Instance.ToDictionary());
        _gameData.Add("AchievementData", AchievementManager.Instance.ToDictionary());

        // The whole game state is stored as one JSON string.
        KeyValueStorage.SetValue("SavedState", Json.Serialize (_gameData));
    }

    public double SecondsSinceLastSave()
    { 
        double timeSinceLastSave = 0;

        // Returns 0 before any save or restore, when the time stamp is still MinValue. A stored
        // time later than now gives a negative result.
        if (LastTimeStamp > DateTime.MinValue && LastTimeStamp < DateTime.MaxValue) {
            timeSinceLastSave = DateTime.Now.Subtract (LastTimeStamp).TotalSeconds;
        }

        return timeSinceLastSave;
    }

    public double EarningsSinceLastSave(bool includeRemainder)
    {
        double secondsSinceStop = SecondsSinceLastSave();
        // Base earnings for the elapsed seconds come from the level-up objects, before any ad
        // boost bonus.
        double earnings = LevelUpObjectManager.Instance.AmountEarned(secondsSinceStop, includeRemainder);

        Log.Debug("Earnings since last save: " + earnings);

        if (AdBoostManager.Instance.CompleteOnLogin)
        {
            Log.Debug("Proportion of time that the multiplier has been active for: " + AdBoostManager.Instance.PreviousBonus * 100 + "%");

            // Example: earnings 1000, PreviousBonus 0.5 and PreviousMultiplier 2 give 500 earned
            // while boosted. The bonus is 500 × (2 − 1) = 500, so the total is 1500.
            double totalEarningsWhileMultiplierActive = AdBoostManager.Instance.PreviousBonus * earnings;
            
            Log.Debug("Total earnings while multiplier has been active: $" + totalEarningsWhileMultiplierActive);

            double bonusEarningsWhileMultiplierActive = totalEarningsWhileMultiplierActive * (AdBoostManager.Instance.PreviousMultiplier - 1);

            Log.Debug("Bonus earnings while multiplier has been active: $" + bonusEarningsWhileMultiplierActive);
            
            earnings += bonusEarningsWhileMultiplierActive;
        }
        else
        {
            Log.Debug ("No bonus calculation needed");
        }

        Log.Debug("Total earnings since last save: " + earnings);

        return earnings;
    }

    public double EarningsInTimePeriod(double seconds)
    { 
        // Unlike EarningsSinceLastSave, this always includes the remainder and adds no ad boost
        // bonus.
        return LevelUpObjectManager.Instance.AmountEarned(seconds, true);
    }


    void LoadData()
    {
        if(!_isLoadingData)
        {
            // The flag is set before the coroutines start. DoInitialLoadingScreenSetup checks it
            // straight away, so it would skip its wait if the flag were still false.
            _isLoadingData = true;
            StartCoroutine(DoInitialLoadingScreenSetup ());
            StartCoroutine(WaitForBootstrapData());
        }
    }
    
    IEnumerator WaitForBootstrapData()
    {
        // Continues once the loader reports that the game is ready or is waiting for this
        // controller.
        yield return new WaitUntil(() => GameLoader.Instance.LoadPhase == GameLoader.GameLoadPhase.GameReady || GameLoader.Instance.LoadPhase == GameLoader.GameLoadPhase.WaitingForClickerManager);
    
        _parseData = GameLoader.Instance.GameConfigData;
        SetData ();
    }
    
    void SetData ()
    {
        string localization = LocalizationManager.Instance.DefaultLocalization;
        // Example: default "fr" with no "Localizations_fr" section logs a warning, switches the
        // default to "en" and uses that section if it exists.
        if (localization != null && _parseData.ContainsKey ("Localizations_" + localization)) {
            LocalizationManager.Instance.Setup (_parseData ["Localizations_" + localization]);
        } else {
            Log.Warning ("Couldn't find Parse localization for " + localization);
            // English stands in for a language that has no sheet.
            if (_parseData.ContainsKey ("Localizations_en")) {
                LocalizationManager.Instance.DefaultLocalization = "en";
                LocalizationManager.Instance.Setup (_parseData ["Localizations_en"]);
            }
        }

        // Each section is optional. A missing key leaves that manager without configuration from
        // here.
        if (_parseData.ContainsKey ("Settings")) {
            SettingsManager.Instance.Setup (_parseData ["Settings"]);
        }

        if (_parseData.ContainsKey ("Fairie")) {
            FairieManager.Instance.LoadFromParse (_parseData ["Fairie"]);
        }

        if (_parseData.ContainsKey ("Casinos")) {
            CasinoManager.Instance.Setup (_parseData ["Casinos"]);
        }

        if (_parseData.ContainsKey ("Games")) {
            LevelUpObjectManager.Instance.Setup (_parseData ["Games"]);
        }

        // Game levels are set up after the games section.
        if (_parseData.ContainsKey ("GameLevels")) {
            LevelUpObjectManager.Instance.SetupGameLevels (_parseData ["GameLevels"]);
        }

        if (_parseData.ContainsKey ("Upgrades")) {
            UpgradesManager.Instance.Setup (_parseData ["Upgrades"]);
        }

        if (_parseData.ContainsKey ("Investors")) {
            InvestorManager.Instance.Setup (_parseData ["Investors"]);
        }
        
        if(_parseData.ContainsKey("NewestShop"))
        {
            ShopManager.Instance.Setup(_parseData["NewestShop"]);
        }

        if(_parseData.ContainsKey("Tutorial"))
        {
            TutorialManager.Instance.Setup(_parseData["Tutorial"]);
        }
        
        // Saved state is applied only after every manager has received its configuration.
        RestoreSavedState();
    }
    
    void RestoreSavedState()
    {
        if (KeyValueStorage.Contains ("SavedState")) {
            string savedState = (string)KeyValueStorage.GetValue ("SavedState", string.Empty);
            Dictionary<string, object> savedStateDictionary = Json.Deserialize (savedState) as Dictionary<string, object>;
            object value = null;

            // A missing key leaves the current value, such as the starting cash set in Start.
            if (savedStateDictionary.TryGetValue ("CurrentCashTotal", out value)) {
                CurrentCashTotal = JSONTools.ReadDouble (value);
                CurrentCashLerpTotal = CurrentCashTotal;
            }
            
            if (savedStateDictionary.TryGetValue ("CurrentSessionCashTotal", out value)) {
                CurrentSessionCashTotal = JSONTools.ReadDouble (value);
            }

            if (savedStateDictionary.TryGetValue ("LifeTimeEarnings", out value)) {
                LifeTimeEarnings = JSONTools.ReadDouble (value);
            }
            
            if (savedStateDictionary.TryGetValue ("CurrentGoldTotal", out value)) {
                CurrentGoldTotal = JSONTools.ReadDouble (value);
                // Gold listeners are told about the restored total right away.
                if (GoldChangedEvent != null) {
                    GoldChangedEvent (CurrentGoldTotal);
                }
            }

            if (savedStateDictionary.TryGetValue ("LifeTimeResets", out value)) {
                LifeTimeResets = JSONTools.ReadInt (value);
            }

            if (savedStateDictionary.TryGetValue ("TimeStamp", out value)) {
                // The time stamp goes through a string before it is converted back to a DateTime.
                string valueString = Convert.ToString (value);
                LastTimeStamp = Convert.ToDateTime (valueString);
            }
            
            if (savedStateDictionary.TryGetValue ("HasSeenStats", out value)) {
                _clickerUIController.HasSeenStats = Convert.ToBoolean (value);
            }

            if (savedStateDictionary.TryGetValue ("FreeFairyGold", out value)) {
                HasFreeFairyGold = Convert.ToBoolean (value);
            }
            
            if (savedStateDictionary.TryGetValue ("HasBoughtGold", out value)) {
                HasBoughtGold = Convert.ToBoolean (value);
            }
			
			if (savedStateDictionary.TryGetValue ("EvolutionManagerSeed", out value)) {
                EvolutionManagerSeed = Convert.ToInt32 (value);
            }
			else
			{
			    // An older save without a seed gets one here, and the next save stores it.
			    EvolutionManagerSeed = UnityEngine.Random.seed;
			}
            
            if (savedStateDictionary.TryGetValue ("CasinoData", out value)) {
                CasinoManager.Instance.FromDictionary (value as Dictionary<string, object>);
            }
            
            if (savedStateDictionary.TryGetValue ("LevelupObjectData", out value)) {
                LevelUpObjectManager.Instance.FromDictionary (value as Dictionary<string, object>);
            }
            
            if (savedStateDictionary.TryGetValue ("InvestorData", out value)) {
                InvestorManager.Instance.FromDictionary (value as Dictionary<string, object>);
            }
            
            if (savedStateDictionary.TryGetValue ("UpgradeData", out value)) {
                UpgradesManager.Instance.FromDictionary (value as Dictionary<string, object>);
            }

            if(savedStateDictionary.TryGetValue("BoostData", out value))
            {
                AdBoostManager.Instance.FromDictionary(value as Dictionary<string, object>);
            }
			
			if(savedStateDictionary.TryGetValue ("ShopData", out value))
			{
				ShopManager.Instance.FromDictionary (value as Dictionary<string, object>);
			}

            if(savedStateDictionary.TryGetValue ("AchievementData", out value))
            {
                AchievementManager.Instance.FromDictionary(value as Dictionary<string, object>);
            }

            if(savedStateDictionary.TryGetValue("TutorialData", out value))
            {
                TutorialManager.Instance.FromDictionary(value as Dictionary<string, object>);
                // On non-Android platforms, notifications are registered only when this tutorial
                // step has been completed.
                if(TutorialManager.Instance.IsComplete(Tutorial.TutorialType.EnableNotifications))
                {
                    if(Application.platform != RuntimePlatform.Android)
                    {
                        ClickerNotifications.RegisterNotification();
                    }
                }
            }

            if (savedStateDictionary.TryGetValue ("Bought4xWheel", out value)) {
                HasBought4xWheel = Convert.ToBoolean (value);
            }
        }
		else
		{
            // With no save at all, only the seed is set; everything else keeps its starting
            // values.
            EvolutionManagerSeed = UnityEngine.Random.seed;
		}
        
		// The visible upgrade and investor cells are chosen after all restored data is in place.
		UpgradesManager.Instance.SetCellsToShow();
        InvestorManager.Instance.SetCellsToShow();

        // Saving is now allowed. Clearing _isLoadingData lets DoInitialLoadingScreenSetup
        // continue.
        _safeToSave = true;
		_isLoadingData = false;
    }
    
    IEnumerator ShowWelcomeBack()
    {
        yield return new WaitForEndOfFrame();

        if (_clickerUIController != null) {
            _clickerUIController.ShowWelcomeBack();
        }

        // On the first focus gain this is still false, so no save happens here; the first load
        // saves in DoInitialLoadingScreenSetup instead.
        if(_safeToSave) {
            SaveData();
        }

        yield return new WaitForEndOfFrame();

        if(ClickerGameController.ApplicationActiveEvent != null)
        {
            ClickerGameController.ApplicationActiveEvent();
        }
    }


    IEnumerator DoInitialLoadingScreenSetup()
    {
        // Waits until RestoreSavedState has finished.
        yield return new WaitUntil(() => !_isLoadingData);

        TutorialManager tutorial = TutorialManager.Instance;
		// DoomsdayIntro is tried only if CauseDoomsday did not start. Either way, the welcome-back
		// screen, the save and ApplicationRunningEvent are skipped.
		if(tutorial.StartTutorial(Tutorial.TutorialType.CauseDoomsday))
        {
            yield return new WaitForSeconds(0.1f);
            _goodToGo = true;
            yield break;
        }
        else if (tutorial.StartTutorial(Tutorial.TutorialType.DoomsdayIntro))
        {
            yield return new WaitForSeconds(0.1f);
            _goodToGo = true;
            yield break;
		}
        
        if (_clickerUIController != null) {
            _clickerUIController.ShowWelcomeBack();
        }
        
        // The first save after loading. It stores a seed that may be new, and the restored state.
        SaveData();
        yield return new WaitForEndOfFrame();
        _goodToGo = true;
        if(ClickerGameController.ApplicationRunningEvent != null)
        {
            ClickerGameController.ApplicationRunningEvent();
        }
    }

    public void AddCash(double value, bool welcomeBackCash = false)
    {
        // Values of zero or below, and any income during a share-sale reset, are ignored.
        if(value > 0 && !_isResetting)
        {
            CurrentCashLerpTotal += value;
            CurrentSessionCashTotal += value;
            LifeTimeEarnings += value;

            // Don't show cash if super speed is active.
            if(!LevelUpObjectManager.Instance.IsAnyGameSuperSpeed() || welcomeBackCash)
            {
                // During super speed only the running totals grow. Welcome-back cash is always
                // shown.
                CurrentCashTotal += value;
            }
        }
    }
    
    public bool RemoveCash(double value)
    {
        // Example: displayed 10 and cost 12 return false and change nothing. Displayed 10 and cost
        // 4 leave 6 shown and take 4 from the lerp total.
        if(CurrentCashTotal >= value)
        {
            CurrentCashTotal -= value;
            CurrentCashLerpTotal -= value;
            return true;
        }
        
        return false;
    }

    public void AddGold(double value)
    {
        // There is no sign check here, unlike RemoveGold.
        CurrentGoldTotal += value;
        
        if(GoldChangedEvent != null)
        {
            GoldChangedEvent(CurrentGoldTotal);
        }
    }
    
    public bool RemoveGold(double value)
    {
        if(CurrentGoldTotal >= value)
        {
            CurrentGoldTotal -= value;

            if(GoldChangedEvent != null)
            {
                GoldChangedEvent(CurrentGoldTotal);
            }
            return true;
        }

        return false;
    }

    public void UpgradePurchased(IListItem upgrade, bool prePurchased = false)
    {
        // Pre-purchased items skip the cell refresh; the purchase is still applied below.
        if(!prePurchased)
        {
            UpgradesManager.Instance.SetCellsToShow();
            InvestorManager.Instance.SetCellsToShow();
        }

        // Investor upgrades go to the investor bonus; every other upgrade type goes to the
        // level-up objects.
        if(upgrade.UpgradeType != ClickerConstants.UpgradeType.Investor)
        {
            LevelUpObjectManager.Instance.UpgradePurchased(upgrade);
        }
        else
        {
            InvestorManager.Instance.UpgradeInvestorBonus(upgrade);
        }
    }
    
    public void SharesSold()
    {
		_isResetting = true;
        // Investors are awarded before ResetGameData calls InvestorManager.Reset, and the reset
        // count is saved before the reset.
        InvestorManager.Instance.AwardInvestors();
      
        LifeTimeResets++;
        SaveData ();
        
        ResetGameData ();

        AchievementManager.Instance.OnDoomsdayCaused();
        // Reported at 100 percent after each share sale.
        ReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f);
    }
    
    void QASharesSold() // qa only, private
    {
        InvestorManager.Instance.InvestorsGainedOnRestart = 1e25; // set so that the investor amount gained will increase by 1
		InvestorManager.Instance.AwardInvestors();
		
		SaveData ();
    }
    
    public void InvestorsClaimed()
    {
        // Awards investors without a reset or a save.
        InvestorManager.Instance.AwardInvestors();
    }
    
    public void ResetGameData()
    {
        // Gold, lifetime earnings, reset count, shop and ad boost state all survive this reset.
        UpgradesManager.Instance.Reset();
        LevelUpObjectManager.Instance.Reset();
        CasinoManager.Instance.Reset();
        InvestorManager.Instance.Reset();
        
        // Going through the property notifies multiplier listeners of 1.
        PurchaseMulitplier = 1;

        CurrentCashTotal = StartingCashAmount;
        // The session total restarts at the starting cash, not at zero.
        CurrentSessionCashTotal = CurrentCashTotal;
        CurrentCashLerpTotal = CurrentCashTotal;
        
        UpgradesManager.Instance.SetCellsToShow();
        InvestorManager.Instance.SetCellsToShow();
        
        FairieManager.Instance.StopFairieMode();
        
        _clickerUIController.Reset();
        
        if(arrowSelector != null)
        {
            arrowSelector.ResetToStartingPosition();
        }
        
        // Saved before _isResetting clears, so any income blocked during the reset is never added.
        SaveData();
		_isResetting = false;
    }
    
    public void HardResetGame()
    {
        // Gold listeners are told the new total of zero.
        CurrentGoldTotal = 0;
        if(GoldChangedEvent != null)
        {
            GoldChangedEvent(CurrentGoldTotal);
        }
        HasBoughtGold = false;
        HasBought4xWheel = false;
        HasFreeFairyGold = false;
        
        // ResetGameData saves once, and the final save below records the extra resets.
        ResetGameData();
        AdBoostManager.Instance.Reset();
        InvestorManager.Instance.HardReset();
		ShopManager.Instance.Reset();
        UpgradesManager.Instance.Reset();
        
        // Lifetime earnings restart at the starting cash of 4, not zero.
        LifeTimeEarnings = CurrentCashTotal;
        LifeTimeResets = 0;
        
        SaveData();
    }
    
    public void ReportAchievement(string identifier, float percentComplete)
    {
        // The final argument is always passed as true.
        GKAchievementReporter.ReportAchievement(identifier, percentComplete, true);
    }

    public void SetLocalPushNotifs (int seconds = 0)
    {
        ClickerNotifications.CancelAllNotifications ();
        
        ClickerNotifications.CancelNotification ((int)ClickerConstants.NotificationType.DailyReminder);
        ClickerNotifications.CancelNotification ((int)ClickerConstants.NotificationType.AdBoostReminder);
        
        // Hours range from 32 to 34, because the integer Range excludes 3, and minutes from 0 to
        // 29. Example: 33 hours and 10 minutes give 119400 seconds, which from midnight today is
        // 09:10 tomorrow.
        long hours = 32 + UnityEngine.Random.Range(0, 3);
        long minutes = UnityEngine.Random.Range(0, 30);
        long delaySeconds = (hours * 60 + minutes) * 60;

        DateTime nextDayTime = DateTime.Today.AddSeconds (delaySeconds);
        // The variable is reused for the boost time left, with the fraction dropped.
        delaySeconds = (long) AdBoostManager.Instance.BoostTimeRemaining;

        string dailyTitle = LocalizationManager.Instance.GetLocalizedText ("Notification_Daily_Title", "Doomsday Clicker");
        string dailyMessageShort = LocalizationManager.Instance.GetLocalizedText ("Notification_Daily_Message", "Hey Boss, your profits are piling up! Come see!");
        if (delaySeconds > 0) {
            DateTime boostEndTime = DateTime.Now.AddSeconds (delaySeconds);

            string multiplierTitle = LocalizationManager.Instance.GetLocalizedText ("Notification_Multiplier_Title", "Doomsday Clicker");
            string multiplierMessage = LocalizationManager.Instance.GetLocalizedText ("Notification_Multiplier_Message", "Your Supercharger is out of juice. Kick it back into gear!");

            int androidCode = 0;
            // The notification that fires first gets index 1. Example: a boost ending in one hour
            // fires before tomorrow morning, so the multiplier gets 1 and the daily reminder gets
            // 2.
            int multiplierIndex = boostEndTime <= nextDayTime ? 1 : 2;
            int dailyIndex = boostEndTime > nextDayTime ? 1 : 2;
            
            ClickerNotifications.ScheduleNotification (multiplierTitle, multiplierMessage, boostEndTime, (int)ClickerConstants.NotificationType.AdBoostReminder, androidCode, multiplierIndex);
            ClickerNotifications.ScheduleNotification (dailyTitle, dailyMessageShort, nextDayTime, (int)ClickerConstants.NotificationType.DailyReminder, androidCode, dailyIndex);
        } else {
            // With no boost left, only the daily reminder is scheduled, with code -1 and index 1.
            ClickerNotifications.ScheduleNotification (dailyTitle, dailyMessageShort, nextDayTime, (int)ClickerConstants.NotificationType.DailyReminder, -1, 1);
        }
        
    }
    
    public void DebugSetLocalPushNotifs(int seconds)
    {
        SetLocalPushNotifs(seconds);
    }
    
    public void ForceBuyMulitplierUpdate()
    {
        if(onChangePurchaseMultiplier != null)
        {
            // Sends the current value again without changing it.
            onChangePurchaseMultiplier(PurchaseMulitplier);
        }
    }

    private IEnumerator MusicAwake (float wait = 2f)
    {
        //after the wait, raise the music volume to 0.2
        yield return new WaitForSeconds(wait);
        // The volume is set even if the music was not lowered or is not playing.
        if(SoundManager.Instance != null && SoundManager.Instance.musicSource != null)
            SoundManager.Instance.musicSource.volume = 0.2f;
    }
    
    public void Force(string text)
    {
    }
    
    public void ForcePushOff(string text)
    {
    }

    public void OnQADebug() // qa only, public
	{
        // Adds 1e100 cash and 1000 gold at once, then claims investors one second later.
        AddCash (1e100);
		AddGold (1000);
        StartCoroutine(QAShares());
	}

    IEnumerator QAShares()
    {
        yield return new WaitForSeconds(1f);
        InvestorsClaimed ();
    }

    void OnLocalized()
    {
        // Refreshes the upgrade, level-up object and investor managers and touches no state here.
        UpgradesManager.Instance.Refresh();
        LevelUpObjectManager.Instance.Refresh();
        InvestorManager.Instance.Refresh();
    }
}

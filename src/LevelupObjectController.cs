/*
 * Runs one buyable income item in a clicker game. It loads its price, cycle time, value and growth
 * factor from a dictionary, takes cash through ClickerGameController when the item is bought, and
 * pays ModifiedValue back each time its timer cycle ends. Unit prices grow by the inflation factor
 * per unit: SetCostBasedOnBuyMultiplier prices the current buy size into CurrentPrice and
 * _storedPrice, and each purchase commits _storedPrice as the new base. Crossing a count threshold
 * from LevelUpObjectManager raises the level, which halves the cycle time and may multiply profit.
 * While an upgrade effect plays, a snapshot of the old count and level is queued, so DisplayCount
 * and DisplayLevel lag behind until OnUpgradeEvent dequeues it. ToDictionary and FromDictionary
 * save the raw count, base price and elapsed wait, and the levels are rebuilt from the count on
 * load.
 */
using System;
using System.Collections.Generic;
using Achievements;
using static ClickerConstants;
using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

public class LevelupObjectController : MonoBehaviour, IListItem
{
    /// <summary>
    /// Cycles shorter than this many seconds count as super speed. For them the label shows a rate
    /// per second, every slider stays full, and the payout is based on real elapsed time instead of
    /// one value per cycle.
    /// </summary>
    const float SliderThreshold = 0.5f;
    
    [Header("Purchased View")]
    public GameObject purchasedView;
    [Header("Purchased View: Timer")]
    [Tooltip("The progress bar that matches the timer")]
    public Image[] timerSliders = null;
    [Tooltip("The time until this item produces a payout")]
    public Text timerLabel;
    [Header("Purchased View: Data and Stats")]
    [Tooltip("The number of items the user has purchased")]
    public Text purchasedCountLabel;
    [Tooltip("The amount of money that this item is earning")]
    public Text purchasedValueLabel;
    [Tooltip("The cost to buy more of this item")]
    public Text[] purchasedPriceLabel;
    [Tooltip("The button to buy more")]
    public Button purchasedBuyMoreItems;
    [Header("Purchased View: Level and Rarity")]
    [Tooltip("The star ratings")]
    public GameObject[] stars = null;
    [Tooltip("The star ratings effect")]
    public GameObject starEffectTemplate;
    [Tooltip("Experience slider")]
    public Image expSlider = null;
    [Tooltip("The label that appears when you level up and the speed doubles")]
    public GameObject speedIncreaseObject;

    [Header("Unpurchased View")]
    public GameObject unpurchasedView;
    [Tooltip("The cost of this item in the Unpurchased view")]
    public Text[] unpurchasedCostLabel;
    [Tooltip("The initial button to buy")]
    public Button unpurchasedBuyItems;
    [Header("Shared")]
    [Tooltip("The name of this item")]
    public Text[] titleLabels;
    [Header("VFX")]
    public GameObject effectLocator;

    public Action<GameLevel, GameLevel, bool> OnGameLevelChanged;
    public Action<bool> OnPurchaseStateChanged;

    /// <summary>
    /// True while a cycle is running; ShowCellProgress starts a new cycle only when this is false.
    /// </summary>
    bool _inProgress = false;
    /// <summary>
    /// Real time at the start of the current cycle, used by ProgressComplete to pay super-speed
    /// cycles.
    /// </summary>
    float _timerStarted;
    /// <summary>
    /// Seconds elapsed in the current cycle, advanced by Time.deltaTime in ShowCellProgress. It is
    /// saved so a reload resumes the bar part-way.
    /// </summary>
    double _waitTimer;
    /// <summary>
    /// Length handed to LevelUpObjectManager for the running cycle. It is shorter than CurrentTimer
    /// after a speed change rescales the remaining time.
    /// </summary>
    double _sliderTimer;
    bool _isAutomatic = true;

    /// <summary>
    /// _currentBasePrice is the unit price of the last unit bought, or the starting price before
    /// any purchase. _storedPrice holds the last unit price of the buy size being priced, waiting
    /// to be committed.
    /// </summary>
    double _startingPrice;
    double _currentBasePrice;
    double _storedPrice;
    
    public double StartingPrice
    {
        get
        {
            if (_casinoController != null)
            {
                return _startingPrice;
            }
            else
            {
                return _startingPrice;
            }
        }
        set { _startingPrice = value; }
    }

    double _startingTimer;
    
    double _startingValue;
    public double StartingValue
    {
        get
        {
            if (_casinoController != null)
            {
                return _startingValue;
            }
            else
            {
                return _startingValue;
            }
        }
        set { _startingValue = value; }
    }
    
    /// <summary>
    /// Growth factor applied to the unit price once per unit bought, e.g. 1.1 for 10% per unit.
    /// </summary>
    double _inflation;
    
    /// <summary>
    /// Null until first assigned, so the first assignment always pushes its state to the buy
    /// button.
    /// </summary>
    bool? _isPurchaseable;
    CasinoController _casinoController;

    public bool IsPurchaseable
    {
        get { return _isPurchaseable ?? false; }
        private set
        {
            // The button is touched only on the first set or when the value flips, because
            // UpdateController assigns this on every call.
            if (!_isPurchaseable.HasValue || value != _isPurchaseable.Value)
            {
                ShowPurchaseableImage(value);
            }
            _isPurchaseable = value;
        }
    }

    /// <summary>
    /// Raw purchased count without the Game multiplier. Writers add to this field, not to
    /// CurrentCount, so the bonus is not folded in twice.
    /// </summary>
    double _currentCount;

    public double CurrentCount
    {
        get
        {
            // The Game-type multiplier from LevelUpObjectManager is added as extra units, so the
            // effective count can exceed what was bought.
            return _currentCount + LevelUpObjectManager.Instance.GetMultiplierForTypes(ItemTopic, UpgradeType.Game);
        }
        set { _currentCount = value; }
    }

    /// <summary>
    /// While upgrade effects are queued, this shows the count before the oldest pending purchase so
    /// labels update only when its effect finishes.
    /// </summary>
    public double DisplayCount
    {
        get
        {
            if (_upgradeInProgress != null && _upgradeInProgress.Count > 0)
            {
                return _upgradeInProgress.Peek().OldCount;
            }
            return CurrentCount;
        }
    }
    
    double _currentTimer;

    double CurrentTimer
    {
        // Base seconds divided by 2^doublings and by the Speed multiplier, e.g. 6 s with two level
        // doublings and multiplier 1 gives 1.5 s. The setter writes the base value only.
        get { return _currentTimer / ModifiedTime / LevelUpObjectManager.Instance.GetMultiplierForTypes(ItemTopic, UpgradeType.Speed); }
        set { _currentTimer = value; }
    }
    
    double _currentPrice;

    double CurrentPrice
    {
        get { return _currentPrice; }
        set { _currentPrice = value; }
    }
    
    double CurrentValue
    {
        // this is the root value of each item
        get { return StartingValue * CurrentCount; }
    }
    
    double ModifiedValue
    {
        // Folds ad boost, shop multiplier, ValueModifier, and the profit and investor percentages
        // into one factor. For example, CurrentValue 100, ad 2, shop 1, ValueModifier 3, profit 50
        // and investor 0 gives 100 * 2 * 1 * 3 * 1.5 = 900.
        get
        {
            double valueModifier = 1;
            
            valueModifier = valueModifier * AdBoostManager.Instance.CurrentMultiplier;
            
            valueModifier = valueModifier * ShopManager.Instance.ShopMultiplier;

            valueModifier = valueModifier * ValueModifier;

            var levelUpObjectModifier = LevelUpObjectManager.Instance.GetMultiplierForTypes(ItemTopic, UpgradeType.Profit);
            // Percentage modifiers apply only when positive: 50 becomes a factor of 1.5, and zero
            // leaves the value unchanged.
            if (levelUpObjectModifier > 0)
            {
                valueModifier = valueModifier * ((levelUpObjectModifier / 100) + 1);
            }

            var investorModifier = InvestorManager.Instance.InvestorModifier;
            if (investorModifier > 0) 
            {
                valueModifier = valueModifier * ((investorModifier / 100) + 1);
            }

            return CurrentValue * valueModifier;
        }
    }
    
    double _valueModifier = 1f; // in case researchers come up with ANOTHER 10x multiplier...

    double ValueModifier
    {
        get { return _valueModifier; }
        set { _valueModifier = value; }
    }
    
    double _modifiedTime = 0;
    
    double ModifiedTime
    {
        // _modifiedTime counts speed doublings. Each UpgradeTopic(Speed, ...) adds 1 whatever
        // value of 1 or more it gets, and a value below 1 takes 1 away.
        get { return Mathf.Pow(2f, (float)_modifiedTime); }
        set { _modifiedTime = value; }
    }

    /// <summary>
    /// Value per second of the item, e.g. ModifiedValue 900 over a 1.5 s cycle gives 600.
    /// </summary>
    public double ValuePerSecond
    {
        get
        {
            return ModifiedValue / CurrentTimer;
        }
    }
    
    public string ObjectId
    {
        get; set;
    }

    string _itemName;
    public string ItemName
    {
        get { return _itemName; }
        set { _itemName = value; }
    }

    ClickerConstants.TopicType _itemTopic;

    public ClickerConstants.TopicType ItemTopic
    {
        get { return _itemTopic; }
        set { _itemTopic = value; }
    }

    ClickerConstants.UpgradeType _upgradeType;

    public ClickerConstants.UpgradeType UpgradeType
    {
        get { return _upgradeType; }
        set { _upgradeType = value; }
    }

    ClickerConstants.CashType _cashType;

    public ClickerConstants.CashType CashType
    {
        get { return _cashType; }
        set { _cashType = value; }
    }

    double _reward;

    public double Reward
    {
        get { return _reward; }
        set { _reward = value; }
    }

    double _price;

    public double Price
    {
        get { return _price; }
        set { _price = value; }
    }

    bool? _isPurchased;

    public bool IsPurchased
    {
        get { return _isPurchased ?? false; }
        // Every assignment, even one that repeats the value, re-toggles the purchased and
        // unpurchased views and raises OnPurchaseStateChanged.
        set
        {
            _isPurchased = value;
            ShowPurchaseDisplay(value);
        }
    }
    
    GameLevel _currentGameLevel = new GameLevel();
    
    public GameLevel CurrentGameLevel
    {
        get
        {
            return _currentGameLevel;
        }
        private set
        {
            // The display level is captured before the change so listeners get both the old and
            // the new one. While snapshots are queued, DisplayLevel still returns the queued
            // level, so both arguments match until OnUpgradeEvent runs.
            var displayLevel = DisplayLevel;
            _currentGameLevel = value;
            if (OnGameLevelChanged != null)
            {
                OnGameLevelChanged(displayLevel, DisplayLevel, _reloading);
            }
        }
    }
    
    /// <summary>
    /// Snapshot of what was shown before a purchase, kept together with the effect that is playing
    /// for it.
    /// </summary>
    private class LevelUpData
    {
        public LevelUpData(double count, GameLevel level, RoomPurchaseEffect effect)
        {
            OldCount = count;
            OldLevel = level;
            Effect = effect;
        }
        
        public double OldCount { get; private set; }
        public GameLevel OldLevel { get; private set; }
        public RoomPurchaseEffect Effect { get; private set; }
    }
    
    public GameLevel DisplayLevel
    {
        get
        {
            // The oldest queued snapshot wins, so levels are revealed in purchase order as effects
            // finish.
            if (_upgradeInProgress != null && _upgradeInProgress.Count > 0)
            {
                return _upgradeInProgress.Peek().OldLevel;
            }
            return CurrentGameLevel;
        }
    }
    
    /// <summary>
    /// Each key is optional, and missing keys leave the earlier values in place. An unknown Games
    /// or UnlockSound name makes Enum.Parse throw.
    /// </summary>
    public void SetData(Dictionary<string, object> data)
    {
        if (_casinoController == null)
        {
            _casinoController = GetComponentInParent<CasinoController>();
        }

        if (data != null)
        {
            if (data.ContainsKey("ObjectId"))
            {
                ObjectId = data["ObjectId"].ToString();
            }

            if (data.ContainsKey("StartingPrice"))
            {
                StartingPrice = JSONTools.ReadDouble(data["StartingPrice"]);
                // Before any purchase, the base price is the starting price, so the first unit
                // costs exactly this.
                _currentBasePrice = StartingPrice;
            }

            if (data.ContainsKey("StartingTime"))
            {
                _startingTimer = JSONTools.ReadDouble(data["StartingTime"]);
                // The loaded time becomes both the reset target and the live base timer.
                _currentTimer = _startingTimer;
            }

            if (data.ContainsKey("StartingValue"))
            {
                StartingValue = JSONTools.ReadDouble(data["StartingValue"]);
            }

            if (data.ContainsKey("Inflation"))
            {
                _inflation = JSONTools.ReadDouble(data["Inflation"]);
            }

            if (data.ContainsKey("Games"))
            {
                var type = data["Games"].ToString();

                // ObjectId is read earlier in this method, so the name built here can use it when
                // both keys are present.
                _itemName = ObjectId + "_Games";
                _itemTopic = (ClickerConstants.TopicType)Enum.Parse(typeof(ClickerConstants.TopicType), type);
                Refresh();
            }

            if (data.ContainsKey("UnlockSound"))
            {
                string value = data["UnlockSound"].ToString();
                object sound = Enum.Parse(typeof(ClickerSound), value);
                if (sound != null)
                {
                    _roomPurchaseSound = (ClickerSound)sound;
                }
            }
        }

        // Recomputed in every case, so the shown price matches the current buy size even when data
        // is null.
        SetCostBasedOnBuyMultiplier(ClickerGameController.Instance.PurchaseMulitplier);
    }
    
    public void ResetData()
    {
        // Stops the running cycle without paying, and clears _waitTimer and the sliders.
        ForceTimerComplete(false);
        CurrentCount = 0;
        _currentBasePrice = StartingPrice;
        CurrentPrice = StartingPrice;
        CurrentTimer = _startingTimer;
        // Zero doublings gives a factor of 2^0 = 1, so CurrentTimer returns to the starting time.
        ModifiedTime = 0;
        ValueModifier = 1;
        IsPurchased = false;
        // A fresh queue drops any pending snapshots, so DisplayCount and DisplayLevel follow the
        // live values at once.
        _upgradeInProgress = new Queue<LevelUpData>();
        
        // Goes through the private setter, so OnGameLevelChanged fires for the reset.
        CurrentGameLevel = new GameLevel();
        ResetStars();
        
        ChangeGameLevelImage();
        UpdateXPBar();
    }
    
    public void UpdateDisplayData()
    {
        if (purchasedCountLabel != null)
            purchasedCountLabel.text = CurrentCount.ToString();
            
        if (purchasedValueLabel != null)
        {
            // For super-speed cycles the label shows a per-second rate, e.g. ModifiedValue 10 over
            // 0.25 s shows 40/sec. Slower cycles show the value per cycle.
            if (CurrentTimer < SliderThreshold)
            {
                double valuePerSecond = ModifiedValue / CurrentTimer;
                if (purchasedValueLabel != null)
                {
                    ClickerHelpers.PrettyPrintDoubleWithLabel(valuePerSecond, purchasedValueLabel, 2, false);
                    purchasedValueLabel.text = purchasedValueLabel.text + "/" + LocalizationManager.Instance.GetLocalizedText("Misc_Sec", "sec");
                }
            }
            else
            {
                if (purchasedValueLabel != null)
                {
                    ClickerHelpers.PrettyPrintDoubleWithLabel(ModifiedValue, purchasedValueLabel, 2, false);
                }
            }
        }
            
        // Buy-more and first-buy labels both show CurrentPrice, which is the total for the whole
        // current buy size.
        for (int i = 0; i < purchasedPriceLabel.Length; i++)
        {
	        var buyLabel = purchasedPriceLabel[i];
	        if (buyLabel != null)
                ClickerHelpers.PrettyPrintDoubleWithLabel(CurrentPrice, buyLabel, 2, true);
        }
        
        for (int i = 0; i < titleLabels.Length; i++)
        {
            titleLabels[i].SetText(ItemName);
        }

        for (int i = 0; i < unpurchasedCostLabel.Length; i++)
        {
	        var buyLabel = unpurchasedCostLabel[i];
	        if (buyLabel != null)
                ClickerHelpers.PrettyPrintDoubleWithLabel(CurrentPrice, buyLabel, 2, true);
        }
    }

    void Start()
    {
	    for (int i = 0; i < timerSliders.Length; i++)
	    {
	        timerSliders[i].fillAmount = 0;
	    }
	    // The parent casino is looked up again here, since SetData may not have run yet.
	    _casinoController = GetComponentInParent<CasinoController>();
	    RoomCullIfOffscreen culling = GetComponent<RoomCullIfOffscreen>();
	    if (culling != null)
	    {
	        // Going offscreen runs the same cleanup as disabling, through OnActiveStateChanged.
	        culling.OnActiveStateChanged += OnActiveStateChanged;
	    }
	}
	
	/// <summary>
	/// Subscribes so cost and value labels refresh whenever the buy multiplier, ad boost, shop
	/// multiplier, level-up bonuses or investor shares change. It also registers with
	/// LevelUpObjectManager, which runs this item's click timer.
	/// </summary>
	void Awake()
    {
        ClickerGameController gameController = ClickerGameController.Instance;
        gameController.onChangePurchaseMultiplier += SetCostBasedOnBuyMultiplier;

        AdBoostManager.Instance.onMultiplierChanged += UpdateDisplayData;
        ShopManager.Instance.onMultiplierChanged += UpdateDisplayData;
        LevelUpObjectManager.Instance.onDataUpdate += UpdateDisplayData;
        LevelUpObjectManager.Instance.Register(this);
        InvestorManager.Instance.onSharesRemoved += UpdateDisplayData;
        InvestorManager.Instance.onSharesAdded += UpdateDisplayData;
        ResetStars();
    }
    
    public void Refresh()
    {
        for (int i = 0; i < titleLabels.Length; i++)
        {
            titleLabels[i].SetText(ItemName);
        }
        UpdateDisplayData();
    }
    
    void OnDisable()
    {
        // Pending upgrade effects are dropped, so the display jumps to the live count, level and
        // stars instead of waiting for OnUpgradeEvent calls that will not come.
        if (_upgradeInProgress != null && _upgradeInProgress.Count > 0)
        {
            _upgradeInProgress.Clear();
            RefreshStars();
            UpdateDisplayData();
            UpdateXPBar();
            ShowBuyMoreOption();
        }
        
        if (_unlockEffect != null)
        {
            _unlockEffect.OnDestroyEvent();
            _unlockEffect = null;
        }

        if (effectLocator != null)
        {
            // Children are walked from the last index down, so the indices still left to visit are
            // not disturbed.
            for (int i = effectLocator.transform.childCount - 1; i >= 0; --i)
            {
                var child = effectLocator.transform.GetChild(i);
                DestroyObject(child.gameObject);
            }
        }

        for (int i = 0; i < _starEffects.Count; i++)
        {
            if (_starEffects[i] != null)
            {
                Destroy(_starEffects[i]);
            }
        }
        _starEffects.Clear();
    }

    void OnActiveStateChanged(bool active)
    {
        if (!active)
        {
            OnDisable();
        }
    }

    /// <summary>
    /// Reads Time.deltaTime in ShowCellProgress, so it expects to be called once per frame.
    /// </summary>
    public void UpdateController()
    {
        if (!IsPurchased)
        {
            // Affordability matters only before the first purchase. After that, ShowBuyMoreOption
            // handles the buy-more button.
            IsPurchaseable = ClickerGameController.Instance.CurrentCashTotal >= CurrentPrice;
        }

        // On the first call, assigning false sets up the unpurchased view, since the setter is
        // what toggles the views.
        if (!_isPurchased.HasValue)
        {
            IsPurchased = false;
        }
        
        ShowCellProgress();
        
        ShowBuyMoreOption();

        // Level 18 and above keeps the XP bar full.
        if (expSlider != null && DisplayLevel.level >= 18)
        {
            expSlider.fillAmount = 1;
        }
    }
    
    public void ToDictionary(Dictionary<string, object> data)
    {
        Dictionary<string, object> retVal = new Dictionary<string, object>();
        retVal.Add("IsPurchased", IsPurchased);
        // The raw count is saved, without the Game multiplier, so reloading does not add that
        // bonus into the stored count.
        retVal.Add("CurrentCount", _currentCount);
        retVal.Add("CurrentBasePrice", _currentBasePrice);
        retVal.Add("CurrentValue", CurrentValue);

        if (_casinoController != null && _casinoController.Casino != null)
        {
            retVal.Add("Casino", _casinoController.Casino.CasinoName);
        }

        retVal.Add("WaitTimer", _waitTimer);
        // Stored under ObjectId; Dictionary.Add throws if the key already exists in data.
        data.Add(ObjectId, retVal);
    }
    
    public void FromDictionary(Dictionary<string, object> data)
    {
        object value = null;
        if (data.TryGetValue("IsPurchased", out value))
        {
            IsPurchased = Convert.ToBoolean(value);
        }
        if (data.TryGetValue("CurrentCount", out value))
        {
            CurrentCount = JSONTools.ReadDouble(value);
        }
        if (data.TryGetValue("CurrentBasePrice", out value))
        {
            _currentBasePrice = JSONTools.ReadDouble(value);
        }
        if (data.TryGetValue("WaitTimer", out value))
        {
            _waitTimer = JSONTools.ReadDouble(value);
        }
        // Timer and doublings go back to base before LoadGameLevels replays every reached level,
        // so levels are not doubled on top of old state.
        CurrentTimer = _startingTimer;
        ModifiedTime = 0;
        // Listeners of OnGameLevelChanged receive true while levels are rebuilt from saved data.
        _reloading = true;
        LoadGameLevels();
        UpdateXPBar();
        _reloading = false;
        SetCostBasedOnBuyMultiplier(ClickerGameController.Instance.PurchaseMulitplier);
    }
    
    /// <summary>
    /// Offline earnings. For example, 100 s with a 3 s cycle is 33.33 runs: with the remainder that
    /// pays 33.33 * ModifiedValue, and without it pays 33 * ModifiedValue. An unpurchased item
    /// earns 0.
    /// </summary>
    public double AmountEarned(double totalSeconds, bool includeRemainder)
    {
        if (IsPurchased)
        {
            double timesRun = totalSeconds / CurrentTimer;
            if ( includeRemainder )
            {
	        		return timesRun * ModifiedValue;
	        }
	        else
	        {
	        		return Math.Floor( timesRun ) * ModifiedValue;
	        }
        } 
        return 0;
    }
    
    void ShowCellProgress()
    {
        // Automatic items start the next cycle as soon as the last one ends, with the full current
        // cycle as the slider length.
        if (IsPurchased && _isAutomatic && !_inProgress)
        {
            _sliderTimer = CurrentTimer;
            StartClickTimer();
        }

        if (_inProgress)
        {
            // The local wait count can end a cycle on its own; ForceTimerComplete then pays and
            // stops the manager's timer.
            if (_waitTimer >= CurrentTimer)
            {
                ForceTimerComplete();
            }
            else
            {
                if (timerSliders != null)
                {
                    _waitTimer += Time.deltaTime;
                    // Fraction of the cycle done, e.g. 1.5 s waited of 6 s gives 0.25.
                    float sliderAmount = (float)(_waitTimer / CurrentTimer);
                    if (CurrentTimer < SliderThreshold)
                    {
                        for (int i = 0; i < timerSliders.Length; i++)
                        {
                            timerSliders[i].fillAmount = 1;

                            // Everything but the first slider is accelerated, having just one is ok
                            if (i > 0)
                            {
                                timerSliders[i].gameObject.SetActive(true);
                            }
                        }
                        
                        if (timerLabel != null)
                        {
                            timerLabel.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < timerSliders.Length; i++)
                        {
                            timerSliders[i].fillAmount = sliderAmount;

                            // Everything but the first slider is accelerated, having just one is ok
                            if (i > 0)
                            {
                                timerSliders[i].gameObject.SetActive(false);
                            }
                        }
                        
                        if (timerLabel != null)
                        {
                            timerLabel.gameObject.SetActive(true);
                            // Example: a 5 s cycle with 1.2 s waited passes 4.8 to DoubleToTime.
                            timerLabel.text = ClickerHelpers.DoubleToTime(CurrentTimer + 1 - _waitTimer);
                        }
                    }
                }
                else
                {
                    Log.Warning("LevelupObject - missing slider component");
                }
            }
        }
    }

    void ShowBuyMoreOption()
    {
        purchasedBuyMoreItems.interactable = CurrentPrice <= ClickerGameController.Instance.CurrentCashTotal;
    }
    
    /// <summary>
    /// Records real start time for the super-speed payout in ProgressComplete; LevelUpObjectManager
    /// runs the timer with _sliderTimer as its length.
    /// </summary>
    void StartClickTimer()
    {
        _inProgress = true;
        _timerStarted = Time.realtimeSinceStartup;
        LevelUpObjectManager.Instance.StartClickTimer(this, (float)_sliderTimer);
    }
    
    void StopClickTimer()
    {
        LevelUpObjectManager.Instance.StopClickTimer(this);
    }

    /// <summary>
    /// Entry point for LevelUpObjectManager when the timer it runs ends: pays the cycle and frees
    /// ShowCellProgress to start the next.
    /// </summary>
    public void OnClickTimerExpired()
    {
        ProgressComplete();
        _inProgress = false;
    }
    
    // '_waitTimer >= CurrentTimer' should not be directly replaced by this, as we sometimes don't want the
    // cash added, i.e. gaining a level.
    void ForceTimerComplete(bool addCash = true)
    {
        StopClickTimer();
        ProgressComplete(addCash);
        _inProgress = false;
    }
    
    /// <summary>
    /// Restarts only when the object is active and enabled. Otherwise the cycle stays as it was.
    /// </summary>
    void ForceTimerRestart() 
    {
        if (isActiveAndEnabled)
        {
            StopClickTimer();
            StartClickTimer();
        }
    }
    
    void OnManualSelect()
    {
        // Only non-automatic items start a cycle by hand, and only when none is running.
        if (!_isAutomatic && !_inProgress)
        {
            StartClickTimer();
        }
    }

    bool _reloading = false;
    
    public void OnPurchaseCell()
    {
        // IsPurchaseable is refreshed by UpdateController, so this reflects affordability as of
        // the last update.
        if (!IsPurchaseable)
        {
            return;
        }
        var cgc = ClickerGameController.Instance;
        if (cgc.RemoveCash(CurrentPrice))
        {
            IsPurchased = true;
            // The raw field is used so the Game multiplier is not written into the stored count.
            CurrentCount = _currentCount + cgc.PurchaseMulitplier;
            // Commits the price growth computed by SetCostBasedOnBuyMultiplier for this buy size.
            // The cost must be recomputed afterwards, or CurrentPrice would still show the old
            // total.
            _currentBasePrice = _storedPrice;
            
            // With no unlock effect, cost and levels are updated at once. With one, those steps
            // are left to OnUnlockEvent.
            if (LevelUpObjectManager.Instance.unlockEffect == null)
            {
                SetCostBasedOnBuyMultiplier(ClickerGameController.Instance.PurchaseMulitplier);
                UpdateGameLevel();
            }
            else
            {
                GameObject go = Instantiate(LevelUpObjectManager.Instance.unlockEffect);
                _unlockEffect = go.GetComponentInChildren<RoomPurchaseEffect>();
                // Kept in _unlockEffect so OnDisable can destroy it if it is still alive.
                _unlockEffect.Trigger(effectLocator.transform, this, false);
            }
            
            AchievementManager.Instance.OnRoomBought(cgc.PurchaseMulitplier);
            AchievementManager.Instance.OnRoomStateChanged();
            cgc.SaveData();
            ClickerAnalytics.Instance.RecordTap();
            ClickerAnalytics.Instance.ReportMachineFunnel(this);
            
            SoundManager.Instance.PlaySoundType(_roomPurchaseSound, 0.175f, false, false);
        }
    }

    public void OnPurchaseMore()
    {
        var cgc = ClickerGameController.Instance;
        // No IsPurchaseable check here; RemoveCash decides whether the purchase goes ahead.
        if (cgc.RemoveCash(CurrentPrice))
        {
            // Taken before the count changes. It may itself be an older queued count, so a chain
            // of fast purchases reveals counts in order.
            var oldCount = DisplayCount;
            CurrentCount = _currentCount + cgc.PurchaseMulitplier;
            _currentBasePrice = _storedPrice;
            // Levels crossed by this purchase are handed to UpdateGameLevel through this field, so
            // they are computed once.
            _gameLevelsInProgress = LevelUpObjectManager.Instance.GetGameLevel((int)CurrentCount, CurrentGameLevel);
            
            GameLevel newLevel = CurrentGameLevel;
            if (_gameLevelsInProgress.Count > 0)
            {
	            newLevel = _gameLevelsInProgress[_gameLevelsInProgress.Count - 1];
            }
            // The last flag is true when the purchase changes rarity.
            var effect = LevelUpObjectManager.Instance.PlayRoomUpgradeEffect(effectLocator.transform, this, newLevel.rarity, CurrentGameLevel.rarity != newLevel.rarity);
            if (effect != null)
            {
                if (_upgradeInProgress == null)
                {
                    _upgradeInProgress = new Queue<LevelUpData>();
                }
                // Queued before UpdateGameLevel changes CurrentGameLevel, so the snapshot holds
                // the level from before this purchase and the display keeps it until
                // OnUpgradeEvent.
                _upgradeInProgress.Enqueue(new LevelUpData(oldCount, CurrentGameLevel, effect));
            }
            
            SetCostBasedOnBuyMultiplier(ClickerGameController.Instance.PurchaseMulitplier);
            UpdateGameLevel();
            AchievementManager.Instance.OnRoomStateChanged();
            cgc.SaveData();
            ClickerAnalytics.Instance.RecordTap();
        }
    }

    void ShowPurchaseDisplay(bool show)
    {
        // The views toggle and OnPurchaseStateChanged fires only when both views are assigned.
        if (unpurchasedView != null && purchasedView != null)
        {
            unpurchasedView.SetActive(!show);
            purchasedView.SetActive(show);
            if (OnPurchaseStateChanged != null)
            {
                OnPurchaseStateChanged(show);
            }
        }
    }

    void ShowPurchaseableImage(bool show)
    {
        unpurchasedBuyItems.interactable = show;
    }

    void ProgressComplete(bool addCash = true)
    {
        _waitTimer = 0;

        if (timerSliders != null)
        {
            // Super-speed cycles leave the bars full and the label hidden, so the bar does not
            // flicker between fast cycles.
            if (CurrentTimer < SliderThreshold)
            {
                for (int i = 0; i < timerSliders.Length; i++)
                {
                    timerSliders[i].fillAmount = 1;
                }
                
                if (timerLabel != null)
                {
                    timerLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < timerSliders.Length; i++)
                {
                    timerSliders[i].fillAmount = 0;
                }
            }
        }
        
        if (addCash)
	    {
            // The payout mode follows the length the timer was started with, not the current one.
            if (_sliderTimer >= SliderThreshold)
            {
                ClickerGameController.Instance.AddCash(ModifiedValue, false);
            }
            else
            {
                // Super-speed cycles pay by real time elapsed instead of once per cycle. For
                // example, ModifiedValue 10, a 0.1 s cycle and 0.5 s elapsed gives 10 / 0.1 * 0.5
                // = 50.
                double realtimeMissed = Time.realtimeSinceStartup - _timerStarted;
                double amountToAdd = ModifiedValue / CurrentTimer * realtimeMissed;
                ClickerGameController.Instance.AddCash(amountToAdd, false);
            }
        }
    }

    public bool IsSuperSpeed( )
    {
        return CurrentTimer < SliderThreshold;
    }
    
    /// <summary>
    /// Totals the price of the next amount units. With base 10, inflation 1.1 and amount 3, a
    /// purchased item costs 11 + 12.1 + 13.31 = 36.41 with _storedPrice 13.31, while an unpurchased
    /// one costs 10 + 11 + 12.1 = 33.1 with _storedPrice 12.1. An amount of 0 gives price 0.
    /// </summary>
    void SetCostBasedOnBuyMultiplier(int amount)
    {
        _storedPrice = _currentBasePrice;
        double currentPrice = 0;
        for (int i = 0; i < amount; i++)
        {
            if (!IsPurchased && i == 0)
            {
                // if the cell is not purchased first, we want the first cell to
                // cost the base price. without this if statement,
                // the cell will cost the inflation price
                // with the first purchase.
            }
            else
            {
                _storedPrice = _storedPrice * _inflation;
            }
            
            currentPrice = currentPrice + _storedPrice;
        }
        CurrentPrice = currentPrice;
        UpdateDisplayData();
    }

    public void UpgradeTopic(ClickerConstants.UpgradeType type, double value)
    {
        switch ( type )
        {
            // Profit bonuses stack by multiplication, e.g. two 3x bonuses give 9x.
            case ClickerConstants.UpgradeType.Profit:
                Log.Debug("before valueModifier: " + _valueModifier);
                _valueModifier *= value;
                Log.Debug( "Adding value: " + value + ". New valueModifier: " + _valueModifier);
                break;
            case ClickerConstants.UpgradeType.Speed:
                // A value below 1 is a downgrade and takes a doubling away.
                _modifiedTime += value < 1 ? -1 : 1;
                if (IsPurchased)
                {
                    // By the time this check runs, CurrentTimer already uses the new speed. If the
                    // elapsed wait already covers it, e.g. 3 s waited when the cycle shrank from 4
                    // s to 2 s, the cycle is completed and paid.
                    if (_waitTimer >= CurrentTimer)
                    {
                        // slider is complete, add cash, force restart
                        ForceTimerComplete();
                    }
                    else
                    {
                        // need to reset wait time to match new speed
                        var currentPercent = (1-(_waitTimer / CurrentTimer));
                        // The remaining time is rescaled to the new speed. For example, a cycle
                        // that drops from 4 s to 2 s after 1 s waited gives 1 - 1/2 = 0.5, so the
                        // manager restarts with 1 s left.
                        _sliderTimer = CurrentTimer * currentPercent;
                        ForceTimerRestart();
                    }
                }
                break;
        }
        UpdateDisplayData();
    }
    
    public void DowngradeTopic(ClickerConstants.UpgradeType type, float value)
    {
        // The inverse upgrade: speed loses a doubling and profit is divided by the value.
        UpgradeTopic(type, 1 / value);
    }

    /// <summary>
    /// Marks the item as owned with one more unit, with no cash taken and no levels applied.
    /// </summary>
    public void PrePurchaseSetup()
    {
        IsPurchased = true;
        CurrentCount = _currentCount + 1;
        SetCostBasedOnBuyMultiplier(ClickerGameController.Instance.PurchaseMulitplier);
    }

    void UpdateGameLevel()
    {
        // Levels precomputed by OnPurchaseMore are used once and cleared, so a later call computes
        // fresh ones.
        var gameLevels = _gameLevelsInProgress;
        _gameLevelsInProgress = null;
        if (gameLevels == null)
        {
            gameLevels = LevelUpObjectManager.Instance.GetGameLevel((int)CurrentCount, CurrentGameLevel);
        }
        
        // Star updates are staggered by 0.1 s, e.g. three crossed levels start at 0, 0.1 and 0.2
        // s.
        float delay = 0.1f; // add a delay so that the stars animate one at a time
        for (int i = 0; i < gameLevels.Count; i++)
        {
            GameLevel gameLevel = gameLevels[i];
            StartCoroutine(SetGameLevelImageText(gameLevel, true, delay * i));

            if (gameLevel.bonus > 1)
            {
                UpgradeTopic(gameLevel.type, gameLevel.bonus);
            }
            
            // every new level also doubles the speed of the work
            UpgradeTopic(ClickerConstants.UpgradeType.Speed, 2);
			
            ClickerAnalytics.Instance.ReportMachineLevelup(this, gameLevel);
            
            // The bonus label shows for each crossed level and is hidden 1.6 s later by
            // BonusTextTimer.
            GameBonusAnimatedText(true);
            StartCoroutine(BonusTextTimer(1.6f));
        }
        
        if (gameLevels.Count > 0)
        {
            // Only the highest crossed level becomes current, so OnGameLevelChanged fires once per
            // purchase.
            CurrentGameLevel = gameLevels[gameLevels.Count - 1];
        }

        UpdateXPBar();
    }
    
    void GameBonusAnimatedText(bool show)
    {
        if (speedIncreaseObject != null )
        {
            speedIncreaseObject.SetActive(show);
        }
    }
    
    System.Collections.IEnumerator BonusTextTimer(float wait = 1.6f)
    {
        yield return new WaitForSeconds(wait);
        
        GameBonusAnimatedText(false);
    }

    void LoadGameLevels()
    {
        // All levels reached at this count are applied in one pass without animation. Entries at
        // level 0 or below get no bonus or doubling.
        var gameLevels = LevelUpObjectManager.Instance.GetAllGameLevels((int)CurrentCount);
        for (int i = 0; i < gameLevels.Count; i++)
        {
	        GameLevel gameLevel = gameLevels[i];
            if (gameLevel.level <= 0)
            	continue;
            
            // The level bonus is replayed as UpdateGameLevel applied it.
            if (gameLevel.bonus > 1)
            {
                UpgradeTopic(gameLevel.type, gameLevel.bonus);
            }

            // every reached level doubles the speed of the work
            UpgradeTopic(ClickerConstants.UpgradeType.Speed, 2);
        }

        // The last entry becomes current even if it was skipped above for its level.
        CurrentGameLevel = gameLevels[gameLevels.Count - 1];

        ChangeGameLevelImage();
    }

    System.Collections.IEnumerator SetGameLevelImageText(GameLevel gamelvl, bool animate = false, float wait = 0)
    {
        yield return new WaitForSeconds(wait);

        if (gamelvl != null && stars != null)
        {
            RefreshStars();
            // Stars are refreshed before any branch runs.
            if (animate && gamelvl.starCount > 0)
            {
            }
            else if (animate && CurrentCount == 25)
            {
                // there's a check to see if we're animating. this is because we don't want
                // to trigger the tutorial when the app is first loading.

                TutorialManager.Instance.StartTutorial(Tutorial.TutorialType.UpgradeRoom2);
            }
            else if( !animate ) 
            {
                ChangeGameLevelImage();
            }
            
            yield return new WaitForSeconds(0.5f);
            var source = SoundManager.Instance.PlaySoundType(ClickerSound.levelUpSmall, 0.05f, false, false);
            if (source != null)
            {
	            // The pitch rises 0.05 per level and wraps every stars.Length levels. For example,
	            // with 5 stars, level 7 gives 7 % 5 = 2, so the pitch is 1.1.
	            source.pitch = 1f + (0.05f * (gamelvl.level % stars.Length));
            }
        }
    }

    public void ChangeGameLevelImage()
    {
        RefreshStars();

        if (OnGameLevelChanged != null)
        {
            // A null previous level tells listeners to redraw the current level rather than
            // animate a change.
            OnGameLevelChanged(null, DisplayLevel, _reloading);
        }
    }

    void RefreshStars()
    {
        if (stars != null)
        {
            for (int i = 0; i < stars.Length; i++)
            {
	            if (stars[i] != null)
	            {
	                // The first starCount stars are shown, e.g. starCount 3 of 5 lights indices 0
	                // to 2.
	                var on = i < DisplayLevel.starCount;
                		stars[i].gameObject.SetActive(on);
	            }
            }
        }
    }

    void ResetStars()
    {
        if (stars != null)
        {
            for (int i = 0; i < stars.Length; i++)
            {
	            if (stars[i] != null)
                {
                		stars[i].gameObject.SetActive(false);
	            }
            }
        }
    }
    
    System.Collections.IEnumerator DoStarExplosion(ParticleSystem starExplosion, float wait = 0.3f)
    {
        yield return new WaitForSeconds(wait);

        if (starExplosion != null)
        {
            starExplosion.Play();
        }
    }
    
    void UpdateXPBar()
    {
        // updating the star xp bar
        if (expSlider != null && DisplayLevel != null)
        {
            // Progress within the current level. For example, xp 25, nextXp 50 and count 30 give
            // (30 - 25) / 25 = 0.2. The live count is measured against the displayed level.
            float lvlPercent = (float)(CurrentCount - DisplayLevel.xp) / (DisplayLevel.nextXp - DisplayLevel.xp);
            expSlider.fillAmount = lvlPercent;
        }
    }
    
    public void DebugUnlock()
    {
        // Ensures at least one counted unit; the zero check includes the Game multiplier.
        if (CurrentCount == 0)
        {
            CurrentCount = 1;
        }
        IsPurchased = true;
    }
    
    RoomPurchaseEffect _unlockEffect;
    /// <summary>
    /// Hand-off from OnPurchaseMore to UpdateGameLevel. It is null whenever no such purchase is
    /// being processed.
    /// </summary>
    List<GameLevel> _gameLevelsInProgress;
    ClickerSound _roomPurchaseSound;
    /// <summary>
    /// Star effect instances spawned by OnUpgradeEvent, owned here and destroyed in OnDisable.
    /// </summary>
    List<GameObject> _starEffects = new List<GameObject>();

    /// <summary>
    /// FIFO of pre-purchase snapshots, one per purchase that produced an upgrade effect.
    /// </summary>
    Queue<LevelUpData> _upgradeInProgress;
    
    /// <summary>
    /// Finishes a first purchase made with an unlock effect by running the cost and level steps
    /// that OnPurchaseCell left out.
    /// </summary>
    public void OnUnlockEvent()
    {
        SetCostBasedOnBuyMultiplier(ClickerGameController.Instance.PurchaseMulitplier);
        UpdateGameLevel();
        ShowBuyMoreOption();
    }
    
    /// <summary>
    /// Consumes one snapshot queued by OnPurchaseMore; Dequeue throws InvalidOperationException on
    /// an empty queue. The display then moves forward to the next snapshot, or to the live values
    /// once the queue is empty.
    /// </summary>
    public void OnUpgradeEvent()
    {
        var oldDisplayLevel = DisplayLevel;
        _upgradeInProgress.Dequeue();

        if (OnGameLevelChanged != null)
        {
            OnGameLevelChanged(oldDisplayLevel, DisplayLevel, _reloading);
        }
        
        if (oldDisplayLevel.starCount != DisplayLevel.starCount)
        {
            RefreshStars();
        }
        
        // The star effect is spawned only when the displayed star count grew and the new star has
        // a slot in stars. It goes under that star's PipUpgradeVFXLocator child and is recorded
        // for cleanup.
        if (oldDisplayLevel.starCount < DisplayLevel.starCount && stars != null &&
            DisplayLevel.starCount <= stars.Length && DisplayLevel.starCount > 0)
        {
            Transform star = stars[DisplayLevel.starCount - 1].transform;
            Transform locator = star.FindChild("PipUpgradeVFXLocator");
            GameObject effect = Instantiate(starEffectTemplate);
            effect.transform.SetParent(locator, false);
            _starEffects.Add(effect);
        }
        
        UpdateDisplayData();
        UpdateXPBar();
        ShowBuyMoreOption();
    }
}

/*
 * Counts purchased multipliers and turns the count into the shop multiplier; every change to the
 * count raises onMultiplierChanged. ToDictionary and FromDictionary save and load the count. Setup
 * stores the shop rows and hands them to the list controller as shop cells, and Awake registers
 * the IAP controller for store events.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopManager : MonoBehaviour {
    private static ShopManager _instance;
    public static ShopManager Instance {
        get {
            if (_instance == null) {
                _instance = GameObject.FindObjectOfType<ShopManager>();
            }
            return _instance;
        }
    }

    public DCListController listController;
    public IAPStoreController iapController;

    private double m_multipliersPurchased = 0;
    public double MultipliersPurchased {
        get {
            return m_multipliersPurchased;
        }
        // Routing every write through this setter is what raises onMultiplierChanged, including on
        // load and Reset.
        private set {
            m_multipliersPurchased = value;
            if (onMultiplierChanged != null) {
                onMultiplierChanged();
            }
        }
    }

    public double ShopMultiplier {
        get {
            // Three per purchase, with no purchases giving 1: 0 purchases gives 1, 1 gives 3, and
            // 2 gives 6.
            float mult = ((float)m_multipliersPurchased * 3f);
            return (mult > 0 ? mult : 1);
        }
    }
    public delegate void MultiplierChanged();
    public event MultiplierChanged onMultiplierChanged;

    public List<object> Data { get; private set; }

    public Dictionary<string, object> ToDictionary() {
        return new Dictionary<string, object> {
            { "MultipliersPurchased", MultipliersPurchased }
    };
    }

    public void FromDictionary(Dictionary<string, object> data) {
        object temp = null;
        // A missing key leaves the current count and raises no event.
        if (data.TryGetValue("MultipliersPurchased", out temp)) {
            MultipliersPurchased = JSONTools.ReadDouble(temp);
        }
    }

    void Awake() {
        if (iapController != null) {
            iapController.RegisterToStoreEvents();
        }
    }

    public void Reset () {
		MultipliersPurchased = 0;
	}

    public void Setup(List<object> gameData) {
        Data = gameData;
        listController.SetupListCells(gameData, ItemListController.CellType.ShopObject);
    }

	public void MultiplierPurchased () {
        // Adds one per call; the resulting event lets listeners recompute with the new
        // ShopMultiplier.
        MultipliersPurchased = MultipliersPurchased + 1;
	}

	public void StartDaySkipAnimation(double amount) {
	}

	public void StartMultiplierAnimation () {
	}

	public void StartWheelAnimation () {
	}

	public void StartSharesAnimation(double amount) {
	}

}

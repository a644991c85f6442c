/*
 * Keeps server-supplied tuning values behind read-only properties, each with a built-in default.
 * Setup walks rows that are expected to be dictionaries with "Setting" and "Value" keys. Each
 * recognised name overwrites its field; unknown names are ignored, and a setting with no row keeps
 * its default. If a name appears more than once, the last row wins. The initial share bonus is
 * also copied into InvestorManager as it is read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SettingsManager : MonoBehaviour {
    private static SettingsManager _instance;
    /// <summary>
    /// Looked up with FindObjectOfType on first use and then cached.
    /// </summary>
    public static SettingsManager Instance {
        get {
            if (_instance == null) {
                _instance = GameObject.FindObjectOfType<SettingsManager>();
            }
            return _instance;
        }
    }

    private int _parseRefreshMinutes = 10;
    public int ParseRefreshMinutes {
        get {
            return _parseRefreshMinutes;
        }
    }

    private int _adBoostExpirationMinutes = 120;
    public int AdBoostExpirationMinutes {
        get {
            return _adBoostExpirationMinutes;
        }
    }

    private bool _unityAdsEnabled = true;
    public bool UnityAdsEnabled {
        get {
            return _unityAdsEnabled;
        }
    }

    private bool _flurryAdsEnabled = true;
    public bool FlurryAdsEnabled {
        get {
            return _flurryAdsEnabled;
        }
    }

    private bool _chartboostAdsEnabled = true;
    public bool ChartboostAdsEnabled {
        get {
            return _chartboostAdsEnabled;
        }
    }

    private bool _adColonyAdsEnabled = true;
    public bool AdColonyAdsEnabled {
        get {
            return _adColonyAdsEnabled;
        }
    }

    /// <summary>
    /// Kept as a float because JSONTools.ReadFloat supplies it and InvestorManager.Bonus receives
    /// it.
    /// </summary>
    private float _startingInvestorBonus = 2;
    public float StartingInvestorBonus {
        get {
            return _startingInvestorBonus;
        }
    }

	void Start () {
	}
	
	void Update () {
	}

    public void Setup(List<object> gameData) {        
        // A null list leaves every default untouched.
        if (gameData != null) {
            for (int i = 0; i < gameData.Count; i++) {
                Dictionary<string, object> dateDictionary = gameData[i] as Dictionary<string, object>;
                // Rows lacking either key are skipped silently.
                if ((dateDictionary.ContainsKey("Setting")) && (dateDictionary.ContainsKey("Value"))) {
                    // string.Equals here is ordinal and case-sensitive, so names must match
                    // exactly.
                    string setting = dateDictionary["Setting"].ToString();
                    // try to parse the Parse refresh minutes setting from Parse, defaults to 10 if not found
                    if (setting.Equals("PARSE_REFRESH_MINUTES")) {
                        _parseRefreshMinutes = JSONTools.ReadInt(dateDictionary["Value"]);
                    }

                    // check each service, default ads enabled is true
                    if (setting.Equals("UNITY_ADS_ENABLED")) {
                        // Convert.ToBoolean accepts a bool, a number (nonzero is true) or the
                        // strings "True"/"False" in any case; any other string throws
                        // FormatException and aborts the rest of the loop.
                        _unityAdsEnabled = Convert.ToBoolean(dateDictionary["Value"]);
                    }

                    if (setting.Equals("FLURRY_ADS_ENABLED")) {
                        _flurryAdsEnabled = Convert.ToBoolean(dateDictionary["Value"]);
                    }

                    if (setting.Equals("CHARTBOOST_ADS_ENABLED")) {
                        _chartboostAdsEnabled = Convert.ToBoolean(dateDictionary["Value"]);
                    }

                    if (setting.Equals("ADCOLONY_ADS_ENABLED")) {
                        _adColonyAdsEnabled = Convert.ToBoolean(dateDictionary["Value"]);
                    }

                    // try to parse the duration an ad boost will be active from Parse, defaults to 120 minutes (2 hours) if not found
                    if (setting.Equals("AD_BOOST_EXPIRATION_MIN")) {
                        _adBoostExpirationMinutes = JSONTools.ReadInt(dateDictionary["Value"]);
                    }

                    // the initial Investor bonus a player starts off with
                    if (setting.Equals("INITIAL_SHARE_BONUS")) {
                        _startingInvestorBonus = JSONTools.ReadFloat(dateDictionary["Value"]);
                        // The bonus is pushed only when this row is present, so without it
                        // InvestorManager.Bonus is not touched here.
                        InvestorManager.Instance.Bonus = _startingInvestorBonus;
                    }
                }
            }
        }
    }
}

/*
 * Keeps the ad boost's earnings multiplier and its expiry time, and returns the multiplier to 1
 * once that time has passed. SetMultiplier starts a boost, and Update ends it while the app is
 * running and focused. ReloadData, run after FromDictionary restores saved state, settles a boost
 * that expired while the game was closed by recording what share of the absence it covered. Every
 * assignment to CurrentMultiplier raises onMultiplierChanged.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AdBoostManager : MonoBehaviour {

	static private AdBoostManager _instance;
	private bool InProgress { get; set; }
	private bool InFocus { get; set; }
	private bool IsRunning { get; set; }
    public bool ShowedAd { get; set; }

    private int _currentMultiplier = 1;
	public int CurrentMultiplier 
	{
		get 
		{
			return _currentMultiplier; 
		}
        private set
        {
            _currentMultiplier = value;
            // The event fires on every assignment, including one to the same value, such as when
            // FromDictionary loads 1.
            if (onMultiplierChanged != null)
            {
                onMultiplierChanged();
            }
        }
    }

    public bool HasSpunWheelOnce { get; set; }
	public DateTime EndingStamp = DateTime.MinValue;

	public double BoostTimeRemaining
	{	
		get
		{
			double time = ( EndingStamp.Subtract( System.DateTime.Now ) ).TotalSeconds;
			// The result is clamped, so an expired or unset boost reports 0 seconds and never a
			// negative count.
			return time > 0 ? time : 0;
		}
	}

    public bool CompleteOnLogin { get; set; }
	public int PreviousMultiplier { get; set; }
	public double PreviousBonus { get; set; }
	
	public delegate void MultiplierChanged();

	public event MultiplierChanged onMultiplierChanged;


    public static AdBoostManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(AdBoostManager)) as AdBoostManager;

            return _instance;
        }
    }

    void Awake()
	{
        InFocus = false;
		IsRunning = false;
        ClickerGameController.ApplicationActiveEvent += OnApplicationActive;
        ClickerGameController.ApplicationRunningEvent += OnApplicationRunning;
    }

    void OnApplicationFocus(bool focused)
    {
        // Losing focus clears the flag here. It is set again only by the controller's
        // ApplicationActiveEvent, not by regaining focus.
        if (!focused)
        {
            InFocus = focused;
        }
    }

    void OnApplicationActive()
    {
        InFocus = true;
    }

	void OnApplicationRunning()
	{
		IsRunning = true;
	}

    public Dictionary<string, System.Object> ToDictionary() 
    {
        return new Dictionary<string, System.Object>()
                { 
                    { "CurrentMultiplier", CurrentMultiplier }, 
                    { "EndStamp", EndingStamp }, 
                    { "HasSpunWheelOnce", HasSpunWheelOnce } 
                };
	}
	
	public void FromDictionary( Dictionary<string, System.Object> data )
	{
		System.Object value = null;
		if ( data.TryGetValue( "CurrentMultiplier", out value ) == true ) {
            CurrentMultiplier = JSONTools.ReadInt( value );
		}
        if (data.TryGetValue("EndStamp", out value))
        {
            string dateString = Convert.ToString(value);
            // The stamp is read back through its string form, so the saved text must be one
            // Convert.ToDateTime accepts in the current culture.
            EndingStamp = Convert.ToDateTime(dateString);
        }
		if ( data.TryGetValue( "HasSpunWheelOnce", out value ) == true ) {
			HasSpunWheelOnce = Convert.ToBoolean( value );
		}
        ReloadData();
	}

    public void ReloadData()
    {
        if ( CurrentMultiplier > 1 ) 
        {
            InProgress = true;

            // Reached when the boost expired while the game was not running.
            if ( EndingStamp.Subtract(System.DateTime.Now).TotalSeconds <= 0 )
            {
                CompleteOnLogin = true;
                PreviousMultiplier = CurrentMultiplier;
                DateTime lastStamp = ClickerGameController.Instance.LastTimeStamp;
                double adBoostTotalDuration = EndingStamp.Subtract( lastStamp ).TotalSeconds;
                double nowDiffDuration = System.DateTime.Now.Subtract(lastStamp).TotalSeconds;
                // This is the share of the time since the last save that was boosted: a boost
                // ending 1800 s after the last save, read 3600 s after it, gives 0.5.
                PreviousBonus = adBoostTotalDuration / nowDiffDuration;
                CurrentMultiplier = 1;
                EndingStamp = DateTime.MinValue;
            }
            else
            {
                CompleteOnLogin = false;
            }
        } 
        else 
        {
            InProgress = false;
            // A boost share counted at login is not counted again in a later absence.
            CompleteOnLogin = false;
        }
    }

	public void SetMultiplier( int multiplier )
	{
		// Any running boost is ended and saved first, then replaced. The new boost lasts the
		// configured minutes from now, whatever time was left on the old one.
		ForceTimerComplete();

		CurrentMultiplier = multiplier;
		EndingStamp = System.DateTime.Now.AddMinutes( SettingsManager.Instance.AdBoostExpirationMinutes );
		InProgress = true;

		ClickerGameController.Instance.SaveData();

        TutorialManager.Instance.StartTutorial(Tutorial.TutorialType.EnableNotifications);
	}
	
	void Update()
	{
		// All three flags must be set, so expiry is not checked before the controller's active and
		// running events have arrived.
		if ( IsRunning == true && InFocus == true && InProgress == true && System.DateTime.Now > EndingStamp )
		{
			ForceTimerComplete();
		}
	}
	
	void ForceTimerComplete()
	{
		ProgressComplete();
		InProgress = false;
	}

	private void ProgressComplete()
	{
		CurrentMultiplier = 1;
		InProgress = false;
		EndingStamp = DateTime.MinValue;
		
		ClickerGameController.Instance.SaveData();
	}
	
	public void Reset()
	{
		ForceTimerComplete();
	}


}

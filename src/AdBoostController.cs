/*
 * Runs the ad-boost wheel popup: a free spin is offered until the wheel has been spun once, and
 * after that the player watches a rewarded video to earn a spin. A spin plays the pressure gauge
 * animation and hands the chosen zone's multiplier to AdBoostManager. SpinAvailable decides
 * whether the spin button or the watch-ad button shows. RefreshUI swaps the two buttons, and
 * RefreshVideoUI enables the watch-ad button from video availability, reacting to video-ready and
 * multiplier-changed events. Input is blocked for the length of a spin and restored by a
 * coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using MelriLor.Advertising;
using MelriLor.Core;

public class AdBoostController : MonoBehaviour {

	public Popup Popup;
    public PressureGauge PressureGauge;
	
	public Button WatchAdButton;
    public Text WatchAdText;
    public Text NoVideoText;

	public Button SpinButton;

    public bool SpinAvailable { get; private set; }

    void Awake()
    {
        SpinAvailable = false;
        // Subscribed in Awake and removed in OnDestroy, so refreshes also arrive while the popup
        // is disabled.
        Popup.OnEnterAnimationEnd += OnEnterAnimationEnd;
        AdBoostManager.Instance.onMultiplierChanged += RefreshVideoUI;
        AdBoostVideoCacher.OnVideoReadyEvent += OnVideoReady;
        MelriLor.Advertising.Advertising.VideoReady += RefreshVideoUI;
        TutorialManager.Instance.OnTutorialEnded += OnTutorialEnded;
    }

    void OnDestroy()
    {
        AdBoostVideoCacher.OnVideoReadyEvent -= OnVideoReady;
        MelriLor.Advertising.Advertising.VideoReady -= RefreshVideoUI;
        if (AdBoostManager.Instance != null)
        {
            AdBoostManager.Instance.onMultiplierChanged -= RefreshVideoUI;
        }
        if (TutorialManager.Instance != null)
        {
            TutorialManager.Instance.OnTutorialEnded -= OnTutorialEnded;
        }
    }

    void OnTutorialEnded(Tutorial tutorial)
    {
        if (tutorial.Type == Tutorial.TutorialType.EnableNotifications)
        {
            OnCloseClicked();
            // Index 1 of the UI controller's buttons must be the ad boost button's launcher.
            PopupLauncher adBoostPopupLauncher = ClickerGameController.Instance._clickerUIController.Buttons[(int)ClickerUIController.ClickerButtonType.AdBoost];
            adBoostPopupLauncher.Button.isOn = false;
        }
    }

    void OnEnterAnimationEnd()
    {
        TutorialManager.Instance.StartTutorial(Tutorial.TutorialType.UsePressureGauge);
    }

    void OnEnable() 
    { 
        // A spin earned earlier stays available; otherwise one is granted only if the wheel has
        // never been spun.
        SpinAvailable = SpinAvailable || !AdBoostManager.Instance.HasSpunWheelOnce;
        RefreshUI();
        // A video is cached now so the watch-ad button can be enabled when OnVideoReady fires.
        if (!AdvertisingManager.Instance.VideoAvailable)
        {
            AdvertisingManager.Instance.CacheVideo(OnVideoReady);
        }
        MusicManager.Instance.PlayMusic(MusicTrackType.Wheel);
    }

    void OnDisable()
    {
        if (MusicManager.Instance == null)
            return;

        // Only the wheel music is replaced by the main theme; any other track is left playing.
        if (MusicManager.Instance.IsCurrentlyPlaying(MusicTrackType.Wheel))
        {
            MusicManager.Instance.PlayMainTheme();
        }
    }

    void OnVideoReady(bool ready) 
    { 
        RefreshVideoUI(); 
    }

    void RefreshUI()
    {
        bool canSpin = SpinAvailable;
        SpinButton.gameObject.SetActive(canSpin);
        WatchAdButton.gameObject.SetActive(!canSpin);
        RefreshVideoUI();
        PressureGauge.SetWheelType();
    }

    void RefreshVideoUI()
    {
        bool videoAvailable = AdvertisingManager.Instance.VideoAvailable;
        WatchAdButton.interactable = videoAvailable;
        if (videoAvailable)
        {
            (WatchAdButton as DCButton).CallToActionEnabled = AdBoostManager.Instance.CurrentMultiplier == 1; 
        }
        else if (NetworkState.CurrentState == NetworkState.State.Offline)
        {
            NoVideoText.SetText("AdBoost_Offline");
        }
        else
        {
            NoVideoText.SetText("AdBoost_Ads_Unavailable");
        }
    }

	public void OnWatchAdClicked() 
	{
        WatchAdText.SetText("Wheel_AwardingSpin");
		if (AdvertisingManager.Instance.VideoAvailable)
		{
			// Both buttons stay hidden while the ad plays, and OnAdvertisementShown calls
			// RefreshUI to show the right one again.
			SpinButton.gameObject.SetActive(false);
			WatchAdButton.gameObject.SetActive(false);
            AdvertisingManager.Instance.ShowVideo(OnAdvertisementShown);
            // This stays true until the ad callback runs, marking that a video is on screen.
            AdBoostManager.Instance.ShowedAd = true;
		}
        else
        {
            AdvertisingManager.Instance.CacheVideo(OnVideoReady);
        }

        SoundManager.Instance.StopSound( ClickerSound.wheelBigWin );
	}

    void OnAdvertisementShown(bool awardUser)
    {
        // A spin is granted only when the ad reports that the user should be rewarded; otherwise
        // the buttons are just restored.
        if (awardUser)
        {
            SpinAvailable = true;
        }
        RefreshUI();
        AdBoostManager.Instance.ShowedAd = false;
    }

    public void OnSpinClicked()
    {
        WatchAdText.text = string.Empty;
        WatchAdText.SetText(string.Empty);
        ClickerGameController.Instance._clickerUIController.BlockInput();
        WatchAdText.canvas.GetComponent<CanvasGroup>().interactable = false;
        SpinButton.gameObject.SetActive(false);
        WatchAdButton.gameObject.SetActive(false);
        // The spin is used up before the animation starts, so another tap cannot start a second
        // spin. A fresh video is cached for the next round.
        SpinAvailable = false;
        ClickerAnalytics.Instance.RecordWheelSpin();
        AdvertisingManager.Instance.CacheVideo(OnVideoReady);
        PressureGauge.StartAnimation();
        StartCoroutine(HackOnAnimationComplete());
        SoundManager.Instance.StopSound( ClickerSound.wheelBigWin );
        SoundManager.Instance.PlaySoundType( ClickerSound.wheelSpin, 0.25f );
    }

    // Added so that we get an animation event after the animation is over.
    IEnumerator HackOnAnimationComplete()
    {
        // The multiplier is applied 4.5 s after the spin starts, and input comes back 2 s later,
        // 6.5 s in all.
        yield return new WaitForSeconds(4.5f);
        OnAnimationComplete();
        yield return new WaitForSeconds(2);
        WatchAdText.canvas.GetComponent<CanvasGroup>().interactable = true;
        ClickerGameController.Instance._clickerUIController.UnblockInput();
    }

    public void OnAnimationComplete()
    {
        // With no chosen zone the multiplier is left as it is and only the buttons are refreshed.
        if (PressureGauge.ChosenZone != null)
        {
            int multiplier = PressureGauge.ChosenZone.Multiplier;
            AdBoostManager.Instance.SetMultiplier(multiplier);
        }
        RefreshUI();
    }

	public void OnCloseClicked()
	{
		Popup popup = PopupManager.Instance.Get(gameObject.name);
        if (popup != null)
        { 
            popup.ClosePopup();
        }
	}
}

/*
 * Drives the doomsday popup: a two-press red button whose state moves from RedButtonClosed to
 * RedButtonOpen to Apocalypse through animator triggers. The Animator then calls back through
 * animation events to spawn the chosen apocalypse effect, swap backgrounds and reset. NUFEvent,
 * set while the CauseDoomsday or DoomsdayIntro tutorials run, switches to the tutorial variant: it
 * skips the share sale and the post-doomsday music and uses NUFApocalypseTemplate. Popup,
 * tutorial, localization and purchase events feed RefreshData, which fills in the mutant totals
 * and picks the warning text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DoomsdayScreenController : MonoBehaviour
{
	[Header("Tutorial Nodes")]
	[Tooltip ("Nodes to toggle on when the tutorial is available")]
	public GameObject[] TutorialNodes;
	[Tooltip ("Nodes to toggle off when the tutorial is available")]
	public GameObject[] NonTutorialNodes;
	[Tooltip ("Nodes to toggle on when the tutorial is available")]
	public GameObject[] TutorialBackgroundNodes;
	[Tooltip ("Nodes to toggle off when the tutorial is available")]
	public GameObject[] NonTutorialBackgroundNodes;
	
	[Header("Apocalypse Effect")]
	[Tooltip ("The specific apocalypse to play for the NUF")]
	public GameObject NUFApocalypseTemplate;
	[Tooltip ("A list of apocalypses that will randomly play during the sequence")]
	public GameObject[] ApocalypseTemplates;
	[Tooltip ("Where the apocalypses will be parented to")]
	public Transform ApocalypseLocator;
	
	[Header("Text")]
	public Text MutationHeader;
	public Text MutationBonus;
	public Text ApocalypseWarning;
	public Text DetonationGain;
	public Text DetonationGainAttaboy;
	
	[Header("Other")]
	public Popup Popup;
	public CanvasGroup InputShield;
	public Animator Animator;
	
	public enum State
	{
		RedButtonClosed,
		RedButtonOpen,
		Apocalypse,
	}
	
	/// <summary>
	/// True during the tutorial-driven sequence. It is set in Awake if CauseDoomsday is already in
	/// progress, and by OnTutorialStarted for either doomsday tutorial; it is cleared only when
	/// DoomsdayIntro ends.
	/// </summary>
	public bool NUFEvent { get; private set; }
	private State CurrentState { get; set; }
    /// <summary>
    /// The apocalypse prefab chosen at the second press; OnDoomsdayApocalypseStart instantiates it,
    /// so that animation event must come after the press.
    /// </summary>
    private GameObject CurrentDoomsdayTemplate { get; set; }

    private void Awake()
	{
		this.NUFEvent = false;
		this.Popup.OnEnterAnimationStart += OnEnterAnimationStart;
		this.Popup.OnEnterAnimationEnd += OnEnterAnimationEnd;
		this.Popup.OnReopenAnimationEnd += OnReopenAnimationEnd;
		this.Popup.OnExitAnimationStart += OnExitAnimationStart;
        TutorialManager instance = TutorialManager.Instance;
        instance.OnTutorialStarted += OnTutorialStarted;
        instance.OnTutorialWaiting += OnTutorialWaiting;
		instance.OnTutorialEnded += OnTutorialEnded;

        if (instance.CurrentTutorial != null && instance.IsInProgress(Tutorial.TutorialType.CauseDoomsday))
		{
			this.NUFEvent = true;
		}
    }

    private void Start()
    {
        LocalizationManager.Instance.onLocalizationLoaded += RefreshData;
    }

    void OnEnable()
    {
        // Each opening starts with the button cover closed. The leftover triggers are cleared so a
        // pending press_02 or apocalypse_complete cannot fire at once.
        this.CurrentState = DoomsdayScreenController.State.RedButtonClosed;
        
        if (this.NUFEvent == false)
		{
			MusicManager.Instance.PlayMusic(MusicTrackType.Button, true, false);
		}
		if (this.Animator != null)
		{
			this.Animator.ResetTrigger("apocalypse_complete");
			this.Animator.ResetTrigger("press_02");
			this.Animator.SetBool("nuf_event", this.NUFEvent);
		}

        // Subscribed here and removed in OnDisable, so purchase updates reach this screen only
        // while it is active.
        InvestorManager.PurchaseMade += this.OnPurchaseMade;
	}
	
	void OnDisable()
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.StopSound(ClickerSound.alarm);
		}
		// The main theme resumes only outside the tutorial sequence and when the game is not in
		// the Wheel or Doomsday state.
		if (this.NUFEvent == false && 
		    ClickerGameController.Instance.State != ClickerGameController.GameState.Wheel &&
		    ClickerGameController.Instance.State != ClickerGameController.GameState.Doomsday)
		{
			MusicManager.Instance.PlayMainTheme(true, false);
		}

        // Make certain we don't want to listen to purchases anymore
        InvestorManager.PurchaseMade -= this.OnPurchaseMade;
	}
	
	void Update()
	{
		// The restart gain is redrawn every frame so it follows changes while the screen is open.
		if (this.DetonationGain != null)
		{
			InvestorManager instance = InvestorManager.Instance;
			if (instance != null)
			{
				this.DetonationGain.text = ClickerHelpers.PrettyPrintDoubleStripZeroes(instance.InvestorsGainedOnRestart, 0, false);
			}
		}
	}
	
	private void OnEnterAnimationStart()
	{
        TutorialManager instance = TutorialManager.Instance;
		
		// Tutorial nodes show for either doomsday tutorial, but the background swap uses only
		// CauseDoomsday, so during DoomsdayIntro the tutorial nodes show over the normal
		// background.
		var isTutorial = instance.IsInProgress(Tutorial.TutorialType.CauseDoomsday) || instance.IsInProgress(Tutorial.TutorialType.DoomsdayIntro);
		for (int i = 0; i < this.TutorialNodes.Length; i++)
		{
			this.TutorialNodes[i].SetActive(isTutorial);
		}
		for (int i = 0; i < this.NonTutorialNodes.Length; i++)
		{
			this.NonTutorialNodes[i].SetActive(!isTutorial);
		}
		
		var causeTutorial = instance.IsInProgress(Tutorial.TutorialType.CauseDoomsday);
		for (int i = 0; i < this.TutorialBackgroundNodes.Length; i++)
		{
			this.TutorialBackgroundNodes[i].SetActive(causeTutorial);
		}
		for (int i = 0; i < this.NonTutorialBackgroundNodes.Length; i++)
		{
			this.NonTutorialBackgroundNodes[i].SetActive(!causeTutorial);
		}
		
		if (isTutorial)
		{
			ClickerGameController.Instance._clickerUIController.ScreenMask.SetActive(false);
		}
		
		this.RefreshData();
	}
	
	private void OnEnterAnimationEnd()
	{
        TutorialManager instance = TutorialManager.Instance;
		
		if (instance.IsComplete(Tutorial.TutorialType.UnlockDoomsday))
		{
			instance.StartTutorial(Tutorial.TutorialType.UseDoomsday);
		}
		
		ClickerGameController.Instance._clickerUIController.ScreenMask.SetActive(false);
	}
	
	private void OnReopenAnimationEnd()
	{
		if (this.CurrentState == State.RedButtonOpen)
		{
			this.Animator.SetTrigger("reset_screen");
		}
	}
	
	private void OnExitAnimationStart()
	{
		ClickerGameController.Instance._clickerUIController.ScreenMask.SetActive(true);
	}
    
	private void OnPurchaseMade()
    {
        this.RefreshData();
    }

    private void RefreshData()
	{
		LocalizationManager localization = LocalizationManager.Instance;
		InvestorManager investors = InvestorManager.Instance;
		
		string investorLabel = localization.GetLocalizedText("Shares_Current_Shares", "Current Mutants: {0}");
		string investorText = ClickerHelpers.PrettyPrintDoubleStripZeroes(investors.CurrentInvestorTotal, 0, true);
		this.MutationHeader.text = string.Format(investorLabel, investorText);
		
		string bonusLabel = localization.GetLocalizedText("Shares_Bonus_Per_Share", "Bonus Per Mutant: <color=white>+{0}%</color>");
		this.MutationBonus.text = string.Format(bonusLabel, investors.Bonus);
		
		this.DetonationGain.text = ClickerHelpers.PrettyPrintDoubleStripZeroes(investors.InvestorsGainedOnRestart, 0, false);
		
		// The threshold is a quarter of the current total. With 200 mutants, a gain of 50 shows
		// the confirmation text with the gain and percent boost, while 49 shows the wait text.
		if (investors.InvestorsGainedOnRestart >= investors.CurrentInvestorTotal / 4.0)
		{
            string warningLabel = LocalizationManager.Instance.GetLocalizedText("Dialog_Sell_Shares_Confirm_Description", "You're about up your mutant quotient by <color=#aeff00>{0}</color>, and profits by <color=#aeff00>{1}</color>. This will blow everything up, but it's worth it!");
            string investorsText = ClickerHelpers.PrettyPrintDouble(investors.InvestorsGainedOnRestart, 0, false);
			// Uses PrettyPrintDouble without zero stripping, with " %" appended.
			string boostText = ClickerHelpers.PrettyPrintDouble(investors.InvestorRestartPercent, 0, false) + " %";
            this.ApocalypseWarning.text = string.Format(warningLabel, investorsText, boostText);
        }
		else
		{
            string warningLabel = LocalizationManager.Instance.GetLocalizedText("Dialog_25_Percent_Min_Shares_Description", "I suggest we wait until we have 25% of your current Mutants in Humans. Do it anyway?");
            this.ApocalypseWarning.text = warningLabel;
		}
    }

    private void OnTutorialStarted(Tutorial tutorial)
    {
        if (tutorial.Type == Tutorial.TutorialType.CauseDoomsday || tutorial.Type == Tutorial.TutorialType.DoomsdayIntro)
        {
            this.NUFEvent = true;
        }
    }

    private void OnTutorialWaiting(Tutorial tutorial)
    {
        // The tutorial presses the button itself: the state is forced to closed so that this call
        // opens the cover.
        if (tutorial.Type == Tutorial.TutorialType.CauseDoomsday)
        {
            this.CurrentState = State.RedButtonClosed;
            this.OnRedButtonClicked();
        }
    }

    private void OnTutorialEnded(Tutorial tutorial)
    {
        if (tutorial.Type == Tutorial.TutorialType.DoomsdayIntro)
        {
            // Ending the intro closes the popup and returns later openings to the normal sequence.
            this.Popup.ClosePopup();
            this.NUFEvent = false;
        }
    }

    // Called through the EventTrigger on the RedButtonState and RedButtonController
    public void OnRedButtonClicked()
    {
        // The first press opens the cover and starts the looping alarm. If the gain is under a
        // quarter of the current total, the NotEnoughHumans tutorial also starts, using the same
        // test as RefreshData.
        if (this.CurrentState == State.RedButtonClosed)
        {
            this.Animator.SetTrigger("press_01");
            this.CurrentState = State.RedButtonOpen;

            SoundManager.Instance.PlaySoundType(ClickerSound.alarm, 0.3f, loop: true);
            SoundManager.Instance.PlaySoundType(ClickerSound.redButtonCoverOpen, 0.35f);

            InvestorManager investors = InvestorManager.Instance;
            if (investors.InvestorsGainedOnRestart < investors.CurrentInvestorTotal / 4.0)
            {
				TutorialManager.Instance.StartTutorial(Tutorial.TutorialType.NotEnoughHumans);
            }
        }
        else if (this.CurrentState == State.RedButtonOpen)
        {
            // The second press triggers the detonation and blocks UI input; outside the tutorial
            // it also records the sale.
            this.Animator.SetTrigger("press_02");
            this.CurrentState = State.Apocalypse;

            ClickerGameController.Instance._clickerUIController.BlockInput();

            if (this.NUFEvent == false)
            {
				// Copied before SharesSold so the attaboy text keeps the figure shown at the
				// moment of the press.
				this.DetonationGainAttaboy.text = this.DetonationGain.text;
				ClickerGameController.Instance.SharesSold();
				ClickerAnalytics.Instance.ReportShareClaim();
			}

	
			// Tutorial sequences always use NUFApocalypseTemplate; otherwise one of
			// ApocalypseTemplates is taken through GetRandom.
			this.CurrentDoomsdayTemplate = this.NUFEvent ? this.NUFApocalypseTemplate : this.ApocalypseTemplates.GetRandom();
			AnimationSoundEvent ase = CurrentDoomsdayTemplate.GetComponentInChildren<AnimationSoundEvent>(true);
			if (ase != null)
			{
				AudioClip clip = SoundManager.Instance.GetSoundClip(ase.sound);
				if (clip != null)
				{
					SoundManager.Instance.PlaySound(clip, 0.3f, true);
					if (this.NUFEvent == false)
					{
						// The post-doomsday music is scheduled 0.1 seconds before the effect's
						// sound ends, for example after 2.9 seconds for a 3-second clip.
						StartCoroutine(PlayWhyDidYouMusicAfterDoomsday(clip.length - 0.1f));
					}
				}
			}

			MusicManager.Instance.StopMusic(true);
			// The looping alarm from the first press is stopped here and replaced by the red
			// button and siren sounds.
			SoundManager.Instance.StopSound(ClickerSound.alarm);
			SoundManager.Instance.PlaySoundType(ClickerSound.redButton, 0.35f);
			SoundManager.Instance.PlaySoundType(ClickerSound.siren, 0.28f);
		}
    }
	
	//This is called from an animation event
	public void OnDoomsdayApocalypseStart()
	{
		// The instance is parented under ApocalypseLocator without keeping its world position. Its
		// ApocalypseEffect gets a back-reference to this controller, and the code expects the
		// template to carry that component.
		GameObject doom = Instantiate<GameObject>(this.CurrentDoomsdayTemplate);
		doom.transform.SetParent(this.ApocalypseLocator, false);
		ApocalypseEffect apocalypse = doom.GetComponent<ApocalypseEffect>();
		apocalypse.Controller = this;
	}
	
	//This is called from an animation event
	public void SwapEnvironments()
	{
		// Only the tutorial sequence swaps backgrounds: the tutorial backdrop is replaced by the
		// normal one and the figures are refreshed.
		if (this.NUFEvent)
		{
			for (int i = 0; i < this.TutorialBackgroundNodes.Length; i++)
			{
				this.TutorialBackgroundNodes[i].SetActive(false);
			}
			for (int i = 0; i < this.NonTutorialBackgroundNodes.Length; i++)
			{
				this.NonTutorialBackgroundNodes[i].SetActive(true);
			}
			this.RefreshData();
		}
	}

    // This is run from an animation event, and is meant to return the UIController to its
    // Idle state.
    public void OnDoomsdayAnimationComplete()
    {
        this.Animator.SetTrigger("apocalypse_complete");
    }
	
	//This is called from an animation event
	public void OnButtonSequenceComplete()
	{
		// At the end of the tutorial sequence, CauseDoomsday is stopped and DoomsdayIntro started
		// instead of resetting the screen. Either way the button is then ready for a first press
		// again.
		if (this.NUFEvent)
		{
			TutorialManager.Instance.StopTutorial(Tutorial.TutorialType.CauseDoomsday);
			TutorialManager.Instance.StartTutorial(Tutorial.TutorialType.DoomsdayIntro);
		}
		else
		{
			this.Animator.SetTrigger("reset_screen");
		}
		this.CurrentState = DoomsdayScreenController.State.RedButtonClosed;
	}

    // This is called after the mutants are applied, and the screens reset.
    public void OnMutantsApplied()
    {
        // Clears reset_screen so a trigger still pending after the screens reset does not fire
        // later.
        if (this.NUFEvent == false)
        {
            RefreshData();
            this.Animator.ResetTrigger("reset_screen");
        }
    }
	
	private IEnumerator PlayWhyDidYouMusicAfterDoomsday(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		MusicManager.Instance.PlayMusic(MusicTrackType.ButtonPost, false, true);
	}
}

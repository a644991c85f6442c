/*
 * Scene component that owns the tutorial list and the set of unlocked screens and features. Update
 * checks game progress every frame and asks for the matching tutorial. StartTutorial admits one
 * tutorial at a time and launches it through a coroutine that waits out WelcomeBack. Tutorials
 * then call back into ShowUI, Unlock, OnTutorialWait and OnTutorialStopped. CurrentTutorial is the
 * shared state that marks a tutorial as running. Saved data leaves through ToDictionary and
 * returns through FromDictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;
using MelriLor.Core.Storage;
using System.Collections;

public class TutorialManager : MonoBehaviour
{
    static TutorialManager _instance;
    /// <summary>
    /// Found with FindObjectOfType and cached; stays null while no TutorialManager exists in the
    /// scene.
    /// </summary>
    public static TutorialManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TutorialManager>();
            }
            return _instance;
        }
    }

    public enum Unlockable
    {
        None,
        PressureGaugeScreen,
        UpgradesScreen,
        DoomsdayScreen,
        ShopScreen,
        PresentsWithCoins,
        PresentsWithShares,
        PresentsWithGold,
        Enviroments,
    }

	public List<Tutorial> Tutorials;
    public ClickerUIController ClickerUIController;
	public TutorialPopupController Popup;
    public Action<Tutorial> OnTutorialStarted;
    public Action<Tutorial> OnTutorialWaiting;
    public Action<Tutorial> OnTutorialEnded;

    /// <summary>
    /// Unlocked items. Unlock keeps None and duplicates out, while loading and the debug paths fill
    /// the list directly.
    /// </summary>
    List<Unlockable> m_unlockables = new List<Unlockable>();

    public Tutorial CurrentTutorial { get; private set; }

    /// <summary>
    /// While true, a tutorial already picked by StartTutorial waits before it shows.
    /// </summary>
    public bool WelcomeBack { get; set; }

	public void Setup(List<object> gameData)
	{              
        DebugCheckConfigs();
	}

    public Dictionary<string, object> ToDictionary()
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (Tutorials != null)
        {
            Dictionary<string, object> tutorialData = new Dictionary<string, object>();
            for (int i = 0; i < Tutorials.Count; i++)
            {
                Tutorials[i].ToDictionary(tutorialData);
            }
            result.Add("Tutorials", tutorialData);
            // Stored as Unlockable values; FromDictionary reads the list back as strings holding
            // enum names.
            result.Add("Unlockables", m_unlockables);
        }

        return result;
    }

    public void FromDictionary(Dictionary<string, object> data)
    {
        object value = null;
        if (data.TryGetValue("Tutorials", out value))
        {
            Dictionary<string, object> tutorials = value as Dictionary<string, object>;
            if (tutorials != null)
            {
                foreach (KeyValuePair<string, object> kvp in tutorials)
                {
                    //Tutorial instantiated already (hence use of scriptable obj to save memory)
                    Tutorial tutorial = Tutorials.Find(item => kvp.Key == item.ObjectID);
                    if (tutorial != null)
                    {
                        tutorial.FromDictionary(kvp.Value as Dictionary<string, object>);
                    }
                }
            }
        }

        if (data.TryGetValue("Unlockables", out value))
        {
            List<object> unlockables = value as List<object>;
            if (unlockables != null)
            {
                for (int i = 0; i < unlockables.Count; i++)
                {
                    // Names are appended to the current list, and a name that is not an Unlockable
                    // member makes Enum.Parse throw.
                    m_unlockables.Add((Unlockable)Enum.Parse(typeof(Unlockable), (string)unlockables[i]));
                }
            }
        }

        DebugCheckConfigs();
        ClickerUIController.RefreshButtons();
    }

	// Update is called once per frame
	void Update () 
	{
		// Runs every frame. Repeated calls return early because StartTutorial refuses while a
		// tutorial is current or the popup is showing, or when the requested one is complete or in
		// progress. For example, once the cash total reaches 20, UpgradeRoom1 is requested each
		// frame until it starts.
		if (ClickerGameController.Instance.CurrentCashTotal >= 20)
		{
            StartTutorial(Tutorial.TutorialType.UpgradeRoom1);
		}

        // IsComplete is tested first, so the object lookup is skipped once UpgradeRoom2 is done.
        if (!IsComplete(Tutorial.TutorialType.UpgradeRoom2) && LevelUpObjectManager.Instance.GetObjectControllerWithLevel(1) != null)
        {
            StartTutorial(Tutorial.TutorialType.UpgradeRoom2);
        }

        if(LevelUpObjectManager.Instance.GamesUnlocked >= 3)
        {
            StartTutorial(Tutorial.TutorialType.UnlockPressureGauge);
        }

		if (ClickerGameController.Instance.CurrentCashTotal >= 300000)
		{
			StartTutorial(Tutorial.TutorialType.UnlockUpgrades);
		}

        // The count feeds the next two checks. At 280 or more both are requested in the same
        // frame, and if the first starts, the second is refused because CurrentTutorial is already
        // set.
        double numInvestors = LevelUpObjectManager.Instance.GetObjectControllerTotalCount();
		if (numInvestors >= 220)
		{
			StartTutorial(Tutorial.TutorialType.Presents1);
		}

        if (numInvestors >= 280)
        {
			StartTutorial(Tutorial.TutorialType.UnlockDoomsday);
        }

        if (ClickerGameController.Instance.LifeTimeEarnings >= 100000000)
        {
            StartTutorial(Tutorial.TutorialType.UnlockEnvironment);
        }
    }

    public bool IsUnlocked (Unlockable unlockable)
    {
        return m_unlockables.Contains(unlockable);
    }

    public void Unlock(Unlockable unlockable)
    {
        if (unlockable == Unlockable.None)
            return;

        if (IsUnlocked(unlockable))
            return;

        m_unlockables.Add(unlockable);
    }

	public bool StartTutorial(Tutorial.TutorialType type)
	{
        DebugCheckConfigs();
		// CurrentTutorial is set inside the coroutine before its first yield, so it is already
		// non-null when StartCoroutine returns and later calls in the same frame are refused.
		if (CurrentTutorial != null || Popup.gameObject.activeSelf)
		{
			return false;
		}

        for (int i = 0; i < Tutorials.Count; i++)
        {
            Tutorial tutorial = Tutorials[i];
            // The first tutorial of this type that is idle, incomplete and has its prerequisites
            // done is started.
            if (tutorial.Type == type && tutorial.InProgress == false && tutorial.Complete == false)
            {
                if (tutorial.ArePrerequisitesComplete(this) == true)
                {
                    StartCoroutine(StartTutorialDelayed(tutorial));
                    return true;
                }
            }
        }
        return false;
	}

    private IEnumerator StartTutorialDelayed(Tutorial tutorial)
    {
        CurrentTutorial = tutorial;
        yield return new WaitWhile(() => WelcomeBack);
        tutorial.StartTutorial(this);
        if (tutorial.Type == Tutorial.TutorialType.Presents1)
        {
            FairieManager.Instance.CreatePresentForNUF();

            // Scrolls the first casino controller's purchased list to the top; 1 is the top in
            // ScrollRect's normalized vertical position.
            SproingyScrollRect scroll = CasinoManager.Instance.casinoControllers[0].PurchasedContainer.GetComponentInChildren<SproingyScrollRect>();
            if (scroll != null)
            {
                scroll.verticalNormalizedPosition = 1f;
            }
        }
        ClickerGameController.Instance.SaveData();

        if (OnTutorialStarted != null)
        {
            OnTutorialStarted(tutorial);
        }
    }

    public void OnTutorialButtonClicked()
    {
        if (CurrentTutorial != null)
        {
            CurrentTutorial.OnTutorialButtonClicked();
        }
    }

    public void ShowUI(Tutorial.TutorialPart tutorialPart, Action onComplete)
    {
        StartCoroutine(ShowUICoroutine(tutorialPart, onComplete));
    }

    private IEnumerator ShowUICoroutine(Tutorial.TutorialPart tutorialPart, Action onComplete)
    {
        if (tutorialPart != null)
        {
            // A nonzero AnimationDelay blocks input for that many seconds before the popup shows.
            // A null part goes straight through, which is how tutorials hide the text.
            if (tutorialPart.AnimationDelay != 0)
            {
                ClickerGameController.Instance._clickerUIController.BlockInput();
                yield return new WaitForSeconds(tutorialPart.AnimationDelay);
                ClickerGameController.Instance._clickerUIController.UnblockInput();
            }
        }
        Popup.ShowUI(tutorialPart, onComplete);
    }

    public void StopTutorial(Tutorial.TutorialType type)
    {
        // Only the current tutorial is stopped, and only while it is in progress, so one still
        // waiting on WelcomeBack is left alone.
        if (CurrentTutorial != null && CurrentTutorial.Type == type && CurrentTutorial.InProgress)
        {
            CurrentTutorial.StopTutorial();
        }
    }

    public void OnTutorialStopped()
    {
        // Captured first, because CurrentTutorial is cleared before the save, the notification
        // step and the ended event.
        Tutorial stoppedTutorial = CurrentTutorial;
        CurrentTutorial = null;
        ClickerGameController.Instance.SaveData();
        if (stoppedTutorial.Type == Tutorial.TutorialType.EnableNotifications)
        {
            Singleton<TIRPCubedManager>.Instance.RegisterForPushNotifications();
        }
        if (OnTutorialEnded != null)
        {
            OnTutorialEnded(stoppedTutorial);
        }
    }

    public void OnTutorialWait()
    {
        if (CurrentTutorial != null)
        {
            if(OnTutorialWaiting != null)
            {
                OnTutorialWaiting(CurrentTutorial);
            }
        }
    }

	/// <summary>
	/// Looks up the first tutorial of that type; a type with no tutorial counts as not complete.
	/// </summary>
	public bool IsComplete(Tutorial.TutorialType type)
	{
		for (int i = 0; i < Tutorials.Count; i++)
		{
			if (Tutorials[i].Type == type)
			{
				return Tutorials[i].Complete;
			}
		}
		return false;
	}

    public bool IsInProgress(Tutorial.TutorialType type)
    {
        // Counts the current tutorial even while it still waits on WelcomeBack and its own
        // InProgress is false.
        if (CurrentTutorial != null && CurrentTutorial.Type == type)
        {
            return true;
        }
        for (int i = 0; i < Tutorials.Count; i++)
        {
            if (Tutorials[i].Type == type)
            {
                return Tutorials[i].InProgress;
            }
        }
        return false;
    }

    private void DebugCheckConfigs()
    {
    }

    public void SkipTutorial()
    {
        for (int i = 0; i < Tutorials.Count; i++)
        {
            Tutorials[i].DebugComplete();
        }
        // We should have every unlockable
        m_unlockables.Clear();
        // Every Unlockable value is added, None included, which Unlock itself never stores.
        Array enumValues = Enum.GetValues(typeof(Unlockable));
        foreach (Unlockable unlockable in enumValues)
        {
            m_unlockables.Add(unlockable);
        }
        ClickerGameController.Instance._clickerUIController.RefreshButtons();
    }

    /// <summary>
    /// The same unlock fill as SkipTutorial, without the per-tutorial DebugComplete calls.
    /// </summary>
    public void DebugUnlockAll()
    {
        m_unlockables.Clear();
        Array enumValues = Enum.GetValues(typeof(Unlockable));
        foreach (Unlockable unlockable in enumValues)
        {
            m_unlockables.Add(unlockable);
        }
        
        ClickerGameController.Instance._clickerUIController.RefreshButtons();
    }
}

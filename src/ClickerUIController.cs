/*
 * Drives the main screen's top-level UI. Every frame it writes the cash total into a number label
 * and a suffix label, eases the displayed total toward ClickerGameController's target, and handles
 * the back key. Button availability follows TutorialManager's unlock state and is refreshed at
 * Awake and whenever a tutorial ends. It also reference-counts an input shield and opens specific
 * popups through the Buttons list, which is indexed by ClickerButtonType.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickerUIController : MonoBehaviour
{
    public enum ClickerButtonType
    {
        Settings,
        AdBoost,
        Upgrades,
        Shares,
        IAP,
    }

    public WelcomeBackController WelcomeBackObject;
    public Touchable InputShield;
    public GameObject ScreenMask;
    public MainScreenAnimation MainScreenAnimation;

    public Text mainCashLabel;
    public Text suffixCashLabel;
    public BuyMultiplierButton buyMultiplierButton;

    public Animation cashAnimation;

    /// <summary>
    /// Indices should match the ClickerButtonType enum order
    /// </summary>
    [Tooltip("Indices should match the ClickerButtonType enum order")]
    public List<PopupLauncher> Buttons;

    private double previousCashTotal;

    /// <summary>
    /// Counts outstanding BlockInput calls; the shield stays enabled while this count is above
    /// zero.
    /// </summary>
    private int m_inputShieldRefCount;

    public bool HasSeenStats { get; set; }

    void Awake() 
    {
        TutorialManager.Instance.OnTutorialEnded += OnTutorialEnded;
        RefreshButtons();
    }

    void Update() 
    {
        if (mainCashLabel != null)
        {
            ClickerHelpers.PrettyPrintDoubleWithTwoLabels(ClickerGameController.Instance.CurrentCashTotal, mainCashLabel, suffixCashLabel);
            RectTransform tran = mainCashLabel.transform as RectTransform;
            // The main label moves to a different fixed height when the suffix is empty, so a bare
            // number is placed differently from a number with a scale name.
            if(suffixCashLabel.text.Length == 0)
            {
                tran.anchoredPosition = tran.anchoredPosition.SetY(-43f);
            } else 
            {
                tran.anchoredPosition = tran.anchoredPosition.SetY(-31f);
            }
        }
        LerpCash();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButtonPressed();
        }
    }

    /// <summary>
    /// Resyncing previousCashTotal makes the next LerpCash compare against the current total rather
    /// than a stale one, so the current total alone does not replay the cash animation.
    /// </summary>
    public void Reset() 
    {
        if (buyMultiplierButton != null) 
        {
            buyMultiplierButton.ResetState();
        }

        previousCashTotal = ClickerGameController.Instance.CurrentCashTotal;
    }

    /// <summary>
    /// Sets each button's interactable flag from TutorialManager: Settings needs a completed
    /// tutorial, and the other buttons need unlockables. The environment unlock also shows the
    /// arrow selector and turns swiping on.
    /// </summary>
    public void RefreshButtons() 
    {
        TutorialManager tutorialMgr = TutorialManager.Instance;

        bool doomsdayShown = tutorialMgr.IsComplete(Tutorial.TutorialType.DoomsdayIntro);
        Buttons[(int)ClickerButtonType.Settings].Button.interactable = doomsdayShown;

        bool pressureGaugeShown = tutorialMgr.IsUnlocked(TutorialManager.Unlockable.PressureGaugeScreen);
        Buttons[(int)ClickerButtonType.AdBoost].Button.interactable = pressureGaugeShown;
       
        bool upgradesShown = tutorialMgr.IsUnlocked(TutorialManager.Unlockable.UpgradesScreen);
        Buttons[(int)ClickerButtonType.Upgrades].Button.interactable = upgradesShown;

        bool doomsdayAndShopShown = tutorialMgr.IsUnlocked(TutorialManager.Unlockable.DoomsdayScreen);
        Buttons[(int)ClickerButtonType.Shares].Button.interactable = doomsdayAndShopShown;

        bool shopShown = tutorialMgr.IsUnlocked(TutorialManager.Unlockable.ShopScreen);
        Buttons[(int)ClickerButtonType.IAP].Button.interactable = shopShown;

        bool enviromentShown = tutorialMgr.IsUnlocked(TutorialManager.Unlockable.Enviroments);
        ClickerGameController.Instance.arrowSelector.gameObject.SetActive(enviromentShown);
        SwipeGesture.SwipeEnabled = enviromentShown;
    }

    /// <summary>
    /// Moves CurrentCashTotal toward CurrentCashLerpTotal by the gap times the frame time, capped
    /// at 1. For example, a total of 1000, a target of 2000 and a 0.02 s frame add 20. Once a step
    /// is smaller than a thousandth of the current total, the total snaps to the target. Any drop
    /// below last frame's total restarts the cash animation.
    /// </summary>
    private void LerpCash() 
    {
        ClickerGameController gameController = ClickerGameController.Instance;
        if (gameController.CurrentCashTotal != gameController.CurrentCashLerpTotal) 
        {

            double diff = gameController.CurrentCashLerpTotal - gameController.CurrentCashTotal;

            double deltaAmt = diff * Mathf.Min(1f, Time.deltaTime);

            if (Mathd.Abs(deltaAmt) < gameController.CurrentCashTotal / 1000)
            {
                gameController.CurrentCashTotal = gameController.CurrentCashLerpTotal;
            }
            else
            { 
                gameController.CurrentCashTotal += deltaAmt;
            }
           
        }

        if (gameController.CurrentCashTotal < previousCashTotal) 
        {
            cashAnimation.Stop();
            cashAnimation.Play();
        }

        if (gameController.CurrentCashTotal != previousCashTotal) 
        {
            previousCashTotal = gameController.CurrentCashTotal;
        }
    }

    double DoubleLerp(double startvalue, double endValue, double speed)
    {
        return startvalue + ((endValue - startvalue)*speed);
    }

    /// <summary>
    /// Highlights the button for whichever unlock tutorial just ended, then re-evaluates every
    /// button.
    /// </summary>
    void OnTutorialEnded(Tutorial tutorial) 
    {
        if (tutorial.Type == Tutorial.TutorialType.UnlockPressureGauge) 
        {
            Buttons[(int)ClickerButtonType.AdBoost].Button.CallToActionEnabled = true;
        }

        if (tutorial.Type == Tutorial.TutorialType.UnlockUpgrades) 
        {
            Buttons[(int)ClickerButtonType.Upgrades].Button.CallToActionEnabled = true;
        }

        if (tutorial.Type == Tutorial.TutorialType.UnlockShop) 
        {
            Buttons[(int)ClickerButtonType.IAP].Button.CallToActionEnabled = true;
        }

        if (tutorial.Type == Tutorial.TutorialType.UnlockDoomsday) 
        {
            Buttons[(int)ClickerButtonType.Shares].Button.CallToActionEnabled = true;
        }

		if (tutorial.Type == Tutorial.TutorialType.UnlockEnvironment) 
		{
            ClickerGameController.Instance.arrowSelector.NextButton.CallToActionEnabled = true;
		}

        RefreshButtons();
    }

    /// <summary>
    /// Escape, which Unity also reports for the Android back button, closes the first open popup by
    /// simulating a click on its toggled-on button. Only when no popup is open does it ask whether
    /// to quit.
    /// </summary>
    private void OnBackButtonPressed()
    {
        foreach (PopupLauncher button in Buttons)
        {
            if (button.Button.isOn)
            {
                button.Button.OnPointerClick(new PointerEventData(EventSystem.current));
                return;
            }
        }

        MessagePopup.ShowMessage("Dialog_Quit_Game_Message", "Dialog_Quit_Game_Title", true, null, null, OnQuitConfirmed, null);
    }

    void OnQuitConfirmed()
    {
        Application.Quit();
    }

    public void ShowWelcomeBack()
    {
        WelcomeBackObject.Show();
    }

    public void OpenDoomsdayPopup()
    {
        Buttons[(int)ClickerButtonType.Shares].OpenPopup();
    }

    public void OpenIAPStore() 
    {
        Buttons[(int)ClickerButtonType.IAP].OpenPopup();
    }

    /// <summary>
    /// Block and unblock calls must be paired. Unblocking clamps the count at zero, so extra
    /// unblocks cannot push it negative and force extra blocks later.
    /// </summary>
    public void BlockInput()
    {
        m_inputShieldRefCount++;
        InputShield.enabled = m_inputShieldRefCount != 0;
    }

    public void UnblockInput()
    {
        m_inputShieldRefCount--;
        if (m_inputShieldRefCount < 0)
        {
            m_inputShieldRefCount = 0;
        }

        InputShield.enabled = m_inputShieldRefCount != 0;
    }
}

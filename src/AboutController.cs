/*
 * Feeds the about panel: each frame it copies session and lifetime earnings, the reset count and
 * lifetime investors into its text fields. Its button handlers rate the game, open support or the
 * more-games page, show the platform achievements screen, hard-reset the game or close the
 * "Settings" popup.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

public class AboutController : MonoBehaviour
{
	public Text SessionEarnings;
	public Text LifetimeEarnings;
	public Text TotalInvestors;
	public Text TotalResets;
    private WebView m_WebView;


	void Start()
	{
		UpdateText();
	}

    void OnEnable()
    {
        MusicManager.Instance.PlayMainTheme();
    }
    /// <summary>
    /// The texts are refreshed every frame as well as in Start, so the figures keep up with
    /// earnings while the panel stays open.
    /// </summary>
    void Update()
    {
        UpdateText();
    }
	
	public void OnRateClicked()
	{
		RateGamePopup.Instance.DoRateGame();
	}
	
	public void OnSupportClicked()
	{
		// The link handlers stop here when the helper returns true for being offline, so no page
		// is opened.
		if ( ClickerHelpers.ShowErrorIfOffine() == true )
			return;

		string supportURL = Links.CustomerSupport();
		Application.OpenURL( supportURL );
	}

    public void OnMoreGamesClicked()
    {
        if (ClickerHelpers.ShowErrorIfOffine() == true)
            return;

        string url = Links.MoreGames();
        m_WebView = new WebView("CrossClose");
        m_WebView.Load(new System.Uri(url));
        m_WebView.Show();
    }
	
	public void OnGameCenterClicked()
	{
		ShowAchievementsUI();
	}

	public void OnGooglePlayClicked()
	{
		ShowAchievementsUI();
	}
	
	private void ShowAchievementsUI()
	{
		// A signed-in user sees the achievements screen at once. Otherwise Android tries a sign-in
		// first, and other platforms only get an error popup.
		if ( Social.localUser.authenticated )
		{
			Social.ShowAchievementsUI();
			return;	
		}


		if ( Application.platform == RuntimePlatform.Android )
		{
			// Note: Currently (At the time of writing this) Android only.

			ClickerGameController.Instance._clickerUIController.BlockInput();
            // Input stays blocked until the sign-in callback runs, which unblocks it whether or
            // not the sign-in succeeded.
            ClickerGameController.Instance.DoSocialSignIn(false, (bool success) => {
				ClickerGameController.Instance._clickerUIController.UnblockInput();
				
				if ( success == true )
				{
					Social.ShowAchievementsUI();
				}
				else
				{
					MessagePopup.ShowErrorMessage("Dialog_SocialSignIn_GooglePlay", "Dialog_SocialSignIn_Title");
				}
			});
		}
		else
		{
   			MessagePopup.ShowErrorMessage("Dialog_SocialSignIn_GameCenter", "Dialog_SocialSignIn_Title");
		}
	}

	public void OnResetClicked()
	{
		ClickerGameController.Instance.HardResetGame();
	}
	
	public void OnCloseClicked()
	{
		Popup settingsPopup = PopupManager.Instance.Get("Settings");
		if ( settingsPopup != null )
		{
			settingsPopup.ClosePopup();
		}
	}

	private void UpdateText()
	{	
		ClickerHelpers.PrettyPrintDoubleWithLabelStrippingZeros(ClickerGameController.Instance.CurrentSessionCashTotal, SessionEarnings);
		ClickerHelpers.PrettyPrintDoubleWithLabel(ClickerGameController.Instance.LifeTimeEarnings, LifetimeEarnings);
		// "N0" prints the count with group separators and no decimals in the current culture, so
		// 12345 becomes "12,345".
		TotalResets.text = ClickerGameController.Instance.LifeTimeResets.ToString("N0");
		ClickerHelpers.PrettyPrintDoubleWithLabelStrippingZeros(InvestorManager.Instance.LifeTimeInvestorsEarned, TotalInvestors, 0);
	}
}

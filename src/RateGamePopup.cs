/*
 * Opens a rate-the-game popup at growing gaps between calls, keeping the counter, the next
 * threshold and a rated flag in KeyValueStorage. Start loads them, ShowRateGame advances them, and
 * DoRateGame sets the flag that stops the popup for good.
 */
using UnityEngine;
using MelriLor.Core;
using MelriLor.Core.Storage;

public class RateGamePopup : SingletonInstance<RateGamePopup>
{
    public Popup Popup;
    private bool m_RateGameShown;
    private int m_RateGameCounter;
    private int m_RateGameNext;
    private readonly int[] ShowPopupOnCount = { 1, 3, 5, 10, 20 };

    void Start()
    {
        m_RateGameShown = (bool)KeyValueStorage.GetValue("HasRatedGame", false);
        m_RateGameCounter = (int)KeyValueStorage.GetValue("RateGameCount", 0);
        m_RateGameNext = (int)KeyValueStorage.GetValue("RateGameNext", 1);
    }

    public void ShowRateGame()
    {
        if (m_RateGameShown == true)
        {
            return;
        }

        m_RateGameCounter++;

        // Trace: Next starts at 1, so the first call opens the popup and moves Next to 3. Three
        // more calls open it again and move Next to 5, then 10, then 20. No entry is above 20, so
        // after that the popup opens on every 20th call.
        if (m_RateGameCounter >= m_RateGameNext)
        {
            m_RateGameCounter = 0;
            for (int i = 0; i < ShowPopupOnCount.Length; i++)
            {
                if (ShowPopupOnCount[i] > m_RateGameNext)
                {
                    m_RateGameNext = ShowPopupOnCount[i];
                    break;
                }
            }
            KeyValueStorage.SetValue("RateGameCount", m_RateGameCounter);
            KeyValueStorage.SetValue("RateGameNext", m_RateGameNext);

            Popup.OpenPopup();
        }
        KeyValueStorage.SetValue("RateGameCount", m_RateGameCounter);
    }

    public void DoRateGame()
    {
        if (ClickerHelpers.ShowErrorIfOffine())
        {
            return;
        }
        m_RateGameShown = true;
        KeyValueStorage.SetValue("HasRatedGame", true);
        string url = Links.RateGame();
        Application.OpenURL(url);
    }

    public void OnRateGamePressed()
    {
        DoRateGame();
        Popup.ClosePopup();
    }

    public void OnLaterPressed()
    {
        Popup.ClosePopup();
    }
}

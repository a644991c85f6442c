/*
 * Button and slider handlers for a debug panel. They grant currency by an amount set on two
 * sliders, step through the language override, advance or skip tutorials, unlock content, and
 * reset the profile. The reset first shows a confirmation box and only acts in ConfirmReset;
 * HardReset also wipes the stored preferences. An optional language overlay is created on first
 * use and then toggled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DebugMenu : MonoBehaviour
{
  [SerializeField] private Slider m_coinSlider;
  [SerializeField] private Slider m_coinMultiplier;
  [SerializeField] private Text m_coinSuffix;
  [SerializeField] private Text m_languageLabel;
  [SerializeField] private GameObject m_resetConfirmBox;
  [SerializeField] private GameObject m_languageDebugPrefab;
  private GameObject m_languageDebug;

  private void Start()
  {
    if (m_languageLabel != null)
    {
      var locManager = LocalizationManager.Instance;
      m_languageLabel.text = locManager.GetOverrideLanguageInfo();
    }
  }

  /// <summary>
  /// Each time the panel opens, the confirm box is hidden and the amount label is brought up to
  /// date.
  /// </summary>
  private void OnEnable()
  {
    if (m_resetConfirmBox != null)
    {
      m_resetConfirmBox.SetActive(false);
    }

    if (m_coinSuffix != null)
    {
      SliderValueChanged();
    }
  }

  /// <summary>
  /// Amount = 10^(multiplier × 3) × coin slider. Example: a multiplier of 1 and a coin slider of 2
  /// give 10^3 × 2 = 2000; a multiplier of 0 gives the coin slider value unchanged.
  /// </summary>
  private double GetCurrentSliderValue()
  {
    double mul = m_coinMultiplier.value * 3.0;
    return Math.Pow(10, mul) * m_coinSlider.value;
  }

  public void SliderValueChanged()
  {
    string[] components = ClickerHelpers.ClickerDoubleFormattedComponents(GetCurrentSliderValue(), 2, false);
    // The label reads "+<number> <suffix>", using the first two parts returned by the formatter.
    m_coinSuffix.text = "+" + components[0] + " " + components[1];
  }

  public void AddCoins()
  {
    ClickerGameController.Instance.AddCash(GetCurrentSliderValue(), false);
  }

  public void AddGold()
  {
    ClickerGameController.Instance.AddGold(GetCurrentSliderValue());
  }

  public void AddMutants()
  {
    InvestorManager.Instance.AddSharesBonus(GetCurrentSliderValue());
  }

  public void DecrementLanguage()
  {
    var locManager = LocalizationManager.Instance;
    locManager.DecrementOverrideLanguage();
    m_languageLabel.text = locManager.GetOverrideLanguageInfo();
  }

  public void IncrementLanguage()
  {
    var locManager = LocalizationManager.Instance;
    locManager.IncrementOverrideLanguage();
    m_languageLabel.text = locManager.GetOverrideLanguageInfo();
  }

  public void AdvanceNUF()
  {
    var tutMgr = TutorialManager.Instance;
    // If a tutorial is running, only that one is finished.
    if (tutMgr.CurrentTutorial != null && tutMgr.CurrentTutorial.InProgress == true)
    {
      tutMgr.CurrentTutorial.DebugComplete();
      return;
    }

    // Otherwise every tutorial type cast from 0 to 14 that is not complete is started, one after
    // another.
    for (int i = 0; i < 15; ++i)
    {
      Tutorial.TutorialType t = (Tutorial.TutorialType)i;
      if (tutMgr.IsComplete(t) == false)
      {
        tutMgr.StartTutorial(t);
      }
    }
  }

  public void PurchaseAll()
  {
    var sectors = SectorManager.Instance.Sectors;
    foreach (var s in sectors)
    {
      s.DebugUnlock();
    }
  }

  public void SkipNUF()
  {
    var tutMgr = TutorialManager.Instance;
    tutMgr.SkipTutorial();
  }

  public void UnlockAll()
  {
    TutorialManager.Instance.DebugUnlockAll();
  }

  public void HardReset()
  {
    // Resets the game state first, then clears PlayerPrefs and the key-value storage.
    ConfirmReset();
    PlayerPrefs.DeleteAll();
    MelriLor.Core.Storage.KeyValueStorage.Clear();
  }

  public void ResetProfile()
  {
    // Only shows the confirmation box; ConfirmReset or CancelReset acts on it.
    m_resetConfirmBox.SetActive(true);
  }

  public void ConfirmReset()
  {
    ClickerGameController.Instance.HardResetGame();
    m_resetConfirmBox.SetActive(false);
  }

  public void CancelReset()
  {
    m_resetConfirmBox.SetActive(false);
  }

  public void ResetMultiplier()
  {
    AdBoostManager.Instance.SetMultiplier(1);
  }

  public void ScheduleNotifications()
  {
    ClickerGameController.Instance.DebugSetLocalPushNotifs(3 * 60);
  }

  public void ToggleLanguageDebug(bool enable)
  {
    if (enable && m_languageDebug == null)
    {
      // Created only once and parented beside this menu. As the first sibling it is drawn behind
      // the other UI siblings.
      m_languageDebug = GameObject.Instantiate(m_languageDebugPrefab);
      m_languageDebug.transform.SetParent(transform.parent, false);
      m_languageDebug.transform.SetAsFirstSibling();
    }
    // Before the overlay has ever been created there is nothing to hide.
    if (m_languageDebug != null)
    {
      m_languageDebug.SetActive(enable);
    }
  }
}

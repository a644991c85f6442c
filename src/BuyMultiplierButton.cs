/*
 * Lets the player cycle a purchase multiplier through 1, 10 and 50. The choice is shown on a label
 * and on indicator lights, and pushed to ClickerGameController. The selected index is kept in
 * PlayerPrefs between sessions.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyMultiplierButton : MonoBehaviour
{
    public Text MultiplierLabel;
    public GameObject[] MultiplierIndicators;

    private int CurrentIndex { get; set; }
    /// <summary>
    /// CurrentIndex indexes this array, and OnClick wraps it with modulo, so clicks go 1, 10, 50,
    /// then back to 1.
    /// </summary>
    private int[] BuyMultipliers = new[] { 1, 10, 50};

    public int CurrentMultiplier {
        get { return BuyMultipliers[CurrentIndex]; }
    }

    // Use this for initialization
    private void Start ()
    {
        CurrentIndex = PlayerPrefs.GetInt("BuyMultiplier", 0);
        Refresh();
    }

    private void OnDisable()
    {
        // Saves the index, not the multiplier value, under the same key that Start reads.
        PlayerPrefs.SetInt("BuyMultiplier", CurrentIndex);
    }

    public void ResetState()
    {
        CurrentIndex = 0;
        Refresh();
    }

    public void Refresh()
    {
        SetMultiButtonLights();
        // Rich text keeps the "x" smaller, for example "50<size=32>x</size>".
        MultiplierLabel.text = CurrentMultiplier.ToString() + "<size=32>x</size>";
        ClickerGameController.Instance.PurchaseMulitplier = CurrentMultiplier;
    }

    public void OnClick()
    {
        CurrentIndex = (CurrentIndex + 1) % BuyMultipliers.Length;
        Refresh();
    }

    private void SetMultiButtonLights()
    {
        if (MultiplierIndicators != null)
        {
            for (int i = 0; i < MultiplierIndicators.Length; ++i)
            {
                // Only the indicator whose position matches CurrentIndex is lit.
                MultiplierIndicators[i].SetActive(i == CurrentIndex);
            }
        }
    }
}

/*
 * Shows the gold total as text. It updates on each GoldChangedEvent from Start until destroyed,
 * and reads the current total whenever enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldDisplay : MonoBehaviour {

    public Text GoldText;

    public void Start()
    { 
        ClickerGameController.GoldChangedEvent += OnGoldChanged;
    }

    void OnDestroy()
    {
        ClickerGameController.GoldChangedEvent -= OnGoldChanged;
    }

    void OnEnable ()
    {
        OnGoldChanged(ClickerGameController.Instance.CurrentGoldTotal);
    }

	void OnGoldChanged(double newValue)
    {
        if (GoldText != null)
        {
           // "N0" gives no decimals and adds group separators; for example, 1234567.8 shows as
           // 1,234,568 in an English culture.
           GoldText.SetText(newValue.ToString("N0"));
        }
    }
}

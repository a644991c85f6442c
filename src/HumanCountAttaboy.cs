/*
 * Each time it is enabled, it writes humansAwardedPerRoom into the Text. It uses the singular key
 * for exactly one human and the plural key otherwise, with "{0} Humans" as the fallback.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class HumanCountAttaboy : MonoBehaviour
{
	void OnEnable()
	{
		int humans = InvestorManager.Instance.humansAwardedPerRoom;
		string key = (humans == 1) ? "Human_Count_Single" : "Human_Count_Plural";
		string text = LocalizationManager.Instance.GetLocalizedText(key, "{0} Humans");

		var textComp = GetComponent<Text>();
		textComp.text = string.Format(text, humans);
	}
}

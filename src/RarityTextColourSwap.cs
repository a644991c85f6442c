/*
 * Colours this Text by the rarity reported through the Room's RefreshRarity event, and starts at
 * Bronze in Awake so the text has a colour before any event fires.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RarityTextColourSwap : MonoBehaviour
{
    public Room Controller;
    public Color BronzeColour;
    public Color SilverColour;
    public Color GoldColour;
    public Color PlatinumColour;

    void Awake()
    {
        // Controller is read without a check, so it must be set in the Inspector.
        Controller.RefreshRarity += RefreshRarity;

        Text myText = GetComponent<Text>();
        if(myText != null)
        {
            myText.color = BronzeColour;
        }
    }

    private void RefreshRarity(GameLevel current)
    {
        Text myText = GetComponent<Text>();
        if(myText != null)
        {
            // Any rarity beyond these four cases keeps the last colour.
            switch(current.rarity)
            {
                case ClickerConstants.Rarity.Bronze:
                    myText.color = BronzeColour;
                    break;
                case ClickerConstants.Rarity.Silver:
                    myText.color = SilverColour;
                    break;
                case ClickerConstants.Rarity.Gold:
                    myText.color = GoldColour;
                    break;
                case ClickerConstants.Rarity.Platinum:
                    myText.color = PlatinumColour;
                    break;
            }
        }
    }
}

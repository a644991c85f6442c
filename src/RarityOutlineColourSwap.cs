/*
 * Tints this Outline's effect colour by the rarity reported through the Room's RefreshRarity
 * event, and starts at Bronze in Awake until the first event arrives.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Outline))]
public class RarityOutlineColourSwap : MonoBehaviour
{
    public Room Controller;
    public Color BronzeColour;
    public Color SilverColour;
    public Color GoldColour;
    public Color PlatinumColour;

    void Awake()
    {
        // Controller is used here without a null check, so it must be assigned before Awake.
        Controller.RefreshRarity += RefreshRarity;

        Outline outline = GetComponent<Outline>();
        if(outline != null)
        {
            outline.effectColor = BronzeColour;
        }
    }

    private void RefreshRarity(GameLevel current)
    {
        Outline outline = GetComponent<Outline>();
        if(outline != null)
        {
            // Rarities other than the four listed leave the colour unchanged.
            switch(current.rarity)
            {
                case ClickerConstants.Rarity.Bronze:
                    outline.effectColor = BronzeColour;
                    break;
                case ClickerConstants.Rarity.Silver:
                    outline.effectColor = SilverColour;
                    break;
                case ClickerConstants.Rarity.Gold:
                    outline.effectColor = GoldColour;
                    break;
                case ClickerConstants.Rarity.Platinum:
                    outline.effectColor = PlatinumColour;
                    break;
            }
        }
    }
}

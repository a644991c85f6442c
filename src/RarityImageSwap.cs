/*
 * Swaps this Image's sprite to match the rarity of the level shown by the Room: Awake subscribes
 * to the Room's RefreshRarity event and sets a first sprite straight away.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class RarityImageSwap : MonoBehaviour
{
    public Room Controller;
    public Sprite BronzeImage;
    public Sprite SilverImage;
    public Sprite GoldImage;
    public Sprite PlatinumImage;

    void Awake()
    {
        // Without a Room, nothing is subscribed and the sprite stays as set in the scene.
        if(Controller != null)
        {
            Controller.RefreshRarity += RefreshRarity;
            if(Controller.Controller != null)
            {
                RefreshRarity(Controller.Controller.DisplayLevel);
            }
            else
            {
                // While the Room has no level controller, Bronze is shown until the first
                // RefreshRarity arrives.
                Image myImage = GetComponent<Image>();
                if(myImage != null)
                {
                    myImage.sprite = BronzeImage;
                }
            }
        }
    }

    private void RefreshRarity(GameLevel current)
    {
        Image myImage = GetComponent<Image>();
        if(myImage != null)
        {
            // A rarity outside these four cases keeps the previous sprite.
            switch(current.rarity)
            {
                case ClickerConstants.Rarity.Bronze:
                    myImage.sprite = BronzeImage;
                    break;
                case ClickerConstants.Rarity.Silver:
                    myImage.sprite = SilverImage;
                    break;
                case ClickerConstants.Rarity.Gold:
                    myImage.sprite = GoldImage;
                    break;
                case ClickerConstants.Rarity.Platinum:
                    myImage.sprite = PlatinumImage;
                    break;
            }
        }
    }
}

/*
 * Fills one premium-currency store button from a StoreProduct and forwards taps to the store.
 * SetData stores the product and writes the regular amount, then switches the sale container and
 * writes either the sale or the regular amount to every GetTitles text. It then shows the
 * localised price once pricing is known and toggles the hot deal badge. OnPurchase buys the
 * product SetData stored last, so SetData must run first.
 */
using MelriLor.Core;
using MelriLor.Store;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IAPPurchaseObjectController : MonoBehaviour
{
    /// <summary>
    /// Whole number with group separators, such as 12,500 for 12500 in an English culture.
    /// </summary>
    private const string ButtonAmountFormat = "N0";

    public GameObject RegularContainer;
    public Text RegularTitle;
    public Text Price;
    public Image Image;

    public GameObject SalesContainer;
    public Text SalesTitle;
    public Text[] GetTitles;
    public GameObject HotDealContainer;

    private StoreProduct StoreProduct
    {
        get;
        set;
    }

    public void SetData(StoreProduct item, List<IAPStoreController.IAPImage> images)
    {
        StoreProduct = item;

        var title = item.Properties["Title"];

        if (RegularTitle != null)
        {
            string text = PremiumCurrencyStoreProduct.GetRegularAmount(StoreProduct).ToString(ButtonAmountFormat);
            RegularTitle.SetText(text);
        }

        if (item.OnSale)
        {
            SalesContainer.SetActive(true);

            // Without purchase information yet, the amount is the regular one rounded as a sale's.
            string productIdentifier = StoreProduct.PurchaseInformation != null ? StoreProduct.PurchaseInformation.ProductIdentifier : string.Empty;
            string saleAmount = PremiumCurrencyStoreProduct.GetSalesAmountForProductIdentifier(StoreProduct, productIdentifier).ToString(ButtonAmountFormat);
            foreach (var titleText in GetTitles)
            {
                if (titleText != null)
                {
                    titleText.SetText(saleAmount);
                }
            }
        }
        else
        {
            SalesContainer.SetActive(false);

            string regularAmount = PremiumCurrencyStoreProduct.GetRegularAmount(StoreProduct).ToString(ButtonAmountFormat);
            foreach (var titleText in GetTitles)
            {
                titleText.SetText(regularAmount);
            }
        }

        // The price text is left empty until the store has pricing for the product.
        if (Price != null)
        {
            if (StoreProduct.PurchaseInformation != null &&
                StoreProduct.PurchaseInformation.Pricing != null)
            {
                Price.text = StoreProduct.PurchaseInformation.Pricing.GetLocalisedPrice();
            }
            else
            {
                Price.text = string.Empty;
            }
        }

        if (HotDealContainer != null)
        {
            HotDealContainer.SetActive(PremiumCurrencyStoreProduct.IsHotDeal(StoreProduct));
        }
    }

    /// <summary>
    /// Returns the sprite of the first image whose Name equals key, or null when none does.
    /// </summary>
    private Sprite GetImage(List<IAPStoreController.IAPImage> images, string key)
    {
        var image = images.Find((x) => { return x.Name == key; });
        if (image != null)
        {
            return image.Image;
        }

        return null;
    }

    public void OnPurchase()
    {
        StoreManager.Instance.PurchaseProduct(StoreProduct);
    }
}

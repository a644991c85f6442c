/*
 * Extension methods that read premium currency amounts from a store product's Properties and sale
 * data. Both sale methods scale the base Amount by a multiplier, round it, then round up to the
 * next multiple of 10. GetPremiumCurrency returns the sale-aware amount.
 */
using System;
using UnityEngine;
using MelriLor.Store;

public static class PremiumCurrencyStoreProduct
{
    public static int GetRegularAmount(this StoreProduct product)
    {
        int regularPurchaseAmount = 0;
        if (product != null)
        {
            string amount = product.Properties["Amount"];
            // An Amount that does not parse leaves 0, and a null product also gives 0.
            Int32.TryParse(amount, out regularPurchaseAmount);
        }

        return regularPurchaseAmount;
    }

    public static int GetSalesAmount(this StoreProduct product)
    {
        float regularPurchaseAmount = product.GetRegularAmount();
        if (product != null && product.Sale != null)
        {
            // When the Multiplier does not parse, the regular amount is used unchanged.
            var saleMultiplierText = product.Sale.Data["Multiplier"].ToString();
            float saleMultiplier;
            if (float.TryParse(saleMultiplierText, out saleMultiplier))
            {
                regularPurchaseAmount *= saleMultiplier;
            }
        }
        regularPurchaseAmount = Mathf.RoundToInt(regularPurchaseAmount);
        // Example: 95 with a 1.5 multiplier is 142.5, which Mathf.RoundToInt rounds half to even
        // to 142, and the ceiling step then raises it to 150.
        return Mathf.CeilToInt(regularPurchaseAmount / 10f) * 10;
    }

    public static int GetSalesAmountForProductIdentifier(this StoreProduct product, string productIdentifier)
    {
        float regularPurchaseAmount = product.GetRegularAmount();
        // The checks run in this order and the first matching substring wins, e.g. an identifier
        // containing both "first" and "50" gets the 2x amount.
        if (productIdentifier.Contains("first"))
        {
            regularPurchaseAmount *= 2f;
        }
        else if (productIdentifier.Contains("20"))
        {
            regularPurchaseAmount *= 1.2f;
        }
        else if (productIdentifier.Contains("33"))
        {
            regularPurchaseAmount *= 1.333f;
        }
        else if (productIdentifier.Contains("50"))
        {
            regularPurchaseAmount *= 1.5f;
        }
        regularPurchaseAmount = Mathf.RoundToInt(regularPurchaseAmount);
        return Mathf.CeilToInt(regularPurchaseAmount / 10f) * 10;
    }

    public static int GetPremiumCurrency(this StoreProduct product)
    {
        return product.GetSalesAmount();
    }

    public static bool IsHotDeal(this StoreProduct product)
    {
        int hotDeal = 0;

        if (product != null)
        {
            string deal = product.Properties["HotDeal"];
            Int32.TryParse(deal, out hotDeal);
        }

        // Any non-zero integer in HotDeal marks the product as a hot deal.
        return hotDeal != 0;
    }
}

// Stand-in for the price the billing service gives a product, in the machine's currency.
using System.Globalization;

namespace MelriLor.Store.IAP
{
    public class PurchaseInformation : IPurchaseInformation
    {
        private readonly decimal m_price;

        public PurchaseInformation(decimal price)
        {
            m_price = price;
        }

        public string GetLocalisedPrice()
        {
            return m_price.ToString("C", CultureInfo.CurrentCulture);
        }
    }
}

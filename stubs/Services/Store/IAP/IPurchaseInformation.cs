// Stand-in for the billing service's price information of a product.
namespace MelriLor.Store.IAP
{
    public interface IPurchaseInformation
    {
        string GetLocalisedPrice();
    }
}

// Stand-in for the Android billing service; it behaves as the billing stand-in IAPManager.
namespace MelriLor.Store.IAP
{
    public class IAPManager_Android : IAPManager
    {
        public IAPManager_Android(ProductCatalogue catalogue, string androidKey)
            : base(catalogue)
        {
        }
    }
}

// Stand-in for the billing service's list of app stores.
namespace MelriLor.Store
{
    public enum StoreType
    {
        GooglePlay,
        iTunesConnect,
        Amazon,
    }
}

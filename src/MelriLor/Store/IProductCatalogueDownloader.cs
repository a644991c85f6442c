using System.Collections;

namespace MelriLor.Store
{
    /// <summary>
    /// Fetches the latest catalogue; ProductCatalogue.UpdateCatalogue runs the download as a coroutine.
    /// </summary>
    public interface IProductCatalogueDownloader
    {
        IEnumerator Download();
    }
}

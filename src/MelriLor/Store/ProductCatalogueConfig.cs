/*
 * Supplies the catalogue's remote definition from a remote config service reached through the
 * PCubedManager on the same GameObject. Once that manager reports a ready-state change and the
 * service exists, it installs itself as the catalogue's Downloader. The catalogue then runs
 * Download as a coroutine, which refreshes remote configs and passes the parsed "catalogue" JSON
 * of the named resource to ProductCatalogue.Load.
 */
using System.Collections;
using System.Collections.Generic;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using MelriLor.Core;
using UnityEngine;

namespace MelriLor.Store
{
    [RequireComponent(typeof(PCubedManager))]
    public class ProductCatalogueConfig : Singleton<ProductCatalogueConfig>, IProductCatalogueDownloader
    {
        public string ProductCatalogueResourceName = "ProductCatalogue";

        public bool UpdateRemoteConfigs = true;

        private PCubedManager            m_pcubed;

        private RemoteConfigService      m_remoteConfigService;

        /// <summary>
        /// The handler runs on every ready-state change whatever the ready flag, so each change
        /// fetches the service again and reassigns the Downloader when it is present.
        /// </summary>
        private void Start()
        {
            m_pcubed = GetComponent<PCubedManager>();

            // Wait for cubed
            m_pcubed.ReadyStateChanged += delegate(PCubedManager pcubed, bool ready)
            {
                m_remoteConfigService = m_pcubed.GetService<RemoteConfigService>();
                if (m_remoteConfigService != null && Singleton<StoreManager>.Instance.Catalogue != null)
                {
                    Singleton<StoreManager>.Instance.Catalogue.Downloader = this;
                }
            };
        }

        /// <summary>
        /// The refresh is forced when no config has yet come from the server or the catalogue
        /// resource is missing. A failed request is retried every 60 seconds with no limit, so Load
        /// is not called, and the catalogue's updating flag stays set, until one succeeds.
        /// </summary>
        public IEnumerator Download()
        {
            if (UpdateRemoteConfigs)
            {
                var updateCatalogue      = true;
                var forceUpdateConfigs = false;

                if (!m_remoteConfigService.ConfigLoadedFromServer)
                {
                    forceUpdateConfigs = true;
                }
                else
                {
                    var catalogueResource = m_remoteConfigService.GetResource(ProductCatalogueResourceName);
                    if (catalogueResource == null)
                    {
                        forceUpdateConfigs = true;
                    }
                }

                if (updateCatalogue)
                {
                    // Update the game configs
                    while (true )
                    {
                        var result = m_remoteConfigService.RequestLatestConfig(forceUpdateConfigs);

                        while (!result.IsComplete)
                        {
                            yield return null;
                        }

                        if (result.IsSuccessful)
                        {
                            break;
                        }

                        yield return new WaitForSeconds(60);
                    }
                }
            }

            LoadCatalogueFromResource();
        }

        /// <summary>
        /// A missing resource, empty text or JSON that is not a dictionary all pass null to Load,
        /// which rejects it but still clears the catalogue's updating flag.
        /// </summary>
        private void LoadCatalogueFromResource()
        {
            Dictionary<string, object> productData = null;

            var resource = m_remoteConfigService.GetResource(ProductCatalogueResourceName);
            if (resource != null)
            {
                var jsonData = resource.GetResourceValue("catalogue", string.Empty);
                if (!string.IsNullOrEmpty(jsonData))
                {
                    var result = Core.JSON.Deserialise(jsonData);
                    if (result != null)
                    {
                        productData = result as Dictionary<string, object>;
                    }
                }
            }

            Singleton<StoreManager>.Instance.Catalogue.Load(productData);
        }
    }
}

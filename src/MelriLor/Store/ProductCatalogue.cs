/*
 * Keeps the runtime list of store products and reconciles it with two sources: state dictionaries
 * persisted under keys beginning "st:p:", and a remote definition that the assigned Downloader
 * hands to Load. Start rebuilds products from storage first and marks the catalogue Cached, then
 * requests a download when online. Load replaces definitions, leaves products missing from the new
 * list disabled, marks the catalogue Latest and raises CatalogueUpdated, which StoreManager uses
 * to reapply sales. Only one download runs at a time, because the flag set when one starts is
 * cleared only inside Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriLor.Core;
using MelriLor.Core.Storage;
using UnityEngine;

namespace MelriLor.Store
{
    public class ProductCatalogue : ScriptableObject
    {
        public enum CatalogueState
        {
            Defaults,
            Cached,
            OutOfDate,
            Latest
        }

        private static readonly string VerifyPurchaseKey = "st:vp";

        /// <summary>
        /// Written by Export and compared with the "version" entry in Load; a definition carrying
        /// any other version is rejected before anything is changed.
        /// </summary>
        public static int Version = 1;

        public List<StoreProduct> Products = new List<StoreProduct>();

        public bool VerifyPurchases = true;

        public CatalogueState State = CatalogueState.Defaults;

        private IProductCatalogueDownloader m_downloader;

        /// <summary>
        /// Set when UpdateCatalogue starts a download and cleared only at the top of Load, whether
        /// or not the definition is accepted, so further update requests are ignored until the
        /// Downloader calls Load.
        /// </summary>
        private bool m_updatingCatalogue = false;

        public event Action CatalogueUpdated;

        public IProductCatalogueDownloader Downloader
        {
            get { return m_downloader;  }
            set { m_downloader = value; }
        }

        private void OnDisable()
        {
            State = CatalogueState.Defaults;
        }

        private void OnEnable()
        {
        }

        /// <summary>
        /// Called once by StoreManager on its runtime copy, after it has subscribed to
        /// CatalogueUpdated. The cached rebuild runs before any download so products are usable
        /// offline, and a download is requested straight away only when the network already reports
        /// Online.
        /// </summary>
        public void Start()
        {
            Core.ApplicationEvents.ApplicationPaused += OnApplicationPaused;
            NetworkState.NetworkStateChanged   += OnNetworkStateChanged;

            LoadCatalogue();

            Log.Debug("ProductCatalogue: Loaded");

            if (NetworkState.CurrentState == NetworkState.State.Online)
            {
                UpdateCatalogue();
            }
        }

        public void UpdateCatalogue()
        {
            if (!m_updatingCatalogue && Downloader != null)
            {
                m_updatingCatalogue = true;
                Singleton<StoreManager>.Instance.StartCoroutine(Downloader.Download());
            }
        }

        private void OnApplicationPaused(bool paused)
        {
            if (!paused)
            {
                UpdateCatalogue();
            }
        }

        /// <summary>
        /// Coming back online after a successful Load does not fetch again; any state short of
        /// Latest does.
        /// </summary>
        private void OnNetworkStateChanged(NetworkState.State status)
        {
            if (State != CatalogueState.Latest &&
                 status == NetworkState.State.Online)
            {
                UpdateCatalogue();
            }
        }

        /// <summary>
        /// Linear search by Identifier that skips null entries and returns null on a miss, which
        /// EnableSale and DisableSale rely on to skip unknown products; with duplicate identifiers
        /// the first in list order wins.
        /// </summary>
        public StoreProduct this[string productIdentifier]
        {
            get
            {
                foreach (var product in Products)
                {
                    if (product != null && product.Identifier == productIdentifier)
                    {
                        return product;
                    }
                }

                return null;
            }
            private set { }
        }

        public StoreProduct this[int index]
        {
            get { return Products[index]; }
            private set { }
        }

        /// <summary>
        /// Matches a store-side identifier, which Purchasing.ProductIdentifier takes from the
        /// GooglePlay field, not the catalogue Identifier; the first product with a matching entry
        /// is returned, or null.
        /// </summary>
        public StoreProduct GetProductFromPurchaseProductIdentifier(string productIdentifier)
        {
            foreach (var product in Products)
            {
                foreach (var purchase in product.ProductPurchasing)
                {
                    if (purchase.ProductIdentifier == productIdentifier)
                    {
                        return product;
                    }
                }
            }

            return null;
        }

        public bool ContainsProduct(string identifier)
        {
            return false;
        }

        public bool TryGetProduct(string identifier, out StoreProduct product)
        {
            foreach (var p in Products)
            {
                if (p != null && p.Identifier == identifier)
                {
                    product = p;
                    return true;
                }
            }

            product = null;
            return false;
        }

        public List<Purchasing> StoreIdentifiers
        {
            get
            {
                var items = new List<Purchasing>();
                foreach (var product in Products)
                {
                    if (product != null)
                    {
                        items.AddRange(product.ProductPurchasing);
                    }
                }

                return items;
            }
        }

        /// <summary>
        /// Deletes every persisted product state dictionary and the verification flag, then marks
        /// the catalogue Defaults; the Products list itself is not changed here.
        /// </summary>
        public void RestoreDefaults()
        {
            var productKeys = KeyValueStorage.GetKeySpace().Keys.Where(key => key.StartsWith("st:p:"));

            foreach (var key in productKeys)
            {
                KeyValueStorage.Remove(key);
            }
            
            KeyValueStorage.Remove(VerifyPurchaseKey);
            State = CatalogueState.Defaults;
        }

        public Dictionary<string, object> Export()
        {
            var data = new Dictionary<string, object>();

            var productListings = new List<object>();
            foreach (var product in Products)
            {
                var listing = product.Save();
                productListings.Add(listing);
            }

            data["verifyPurchases"] = VerifyPurchases;
            data["products"]        = productListings;
            data["version"]         = Version;

            return data;
        }

        /// <summary>
        /// Returns false for a null definition, a version mismatch, or a missing or non-list
        /// "products" entry; true means the catalogue is now Latest and CatalogueUpdated has fired.
        /// Product entries that are not dictionaries or lack "identifier" are skipped one by one
        /// rather than failing the whole load.
        /// </summary>
        public bool Load(IDictionary<string, object> catalogueDefinition)
        {
            // Cleared before any check so that even a rejected definition lets the next
            // UpdateCatalogue start a download.
            m_updatingCatalogue = false;

            if (catalogueDefinition == null)
            {
                return false;
            }

            object version;
            if (catalogueDefinition.TryGetValue("version", out version))
            {
                // The unboxing cast succeeds only for a boxed long; a boxed int or double throws
                // InvalidCastException instead of returning false.
                if ((long)version != Version)
                {
                    Log.Error("ProductCatalogue: Version mismatch - catalogue ignored");
                    return false;
                }
            }
            
            // Every product is disabled before the list is read, so only products re-enabled by a
            // successful Load below stay purchasable; products dropped from the remote list remain
            // in Products but PurchaseProduct rejects them. A definition that then fails the
            // "products" checks still leaves everything disabled.
            foreach (var p in Products)
            {
                p.Enabled = false;
            }

            if (catalogueDefinition.ContainsKey("verifyPurchases"))
            {
                var verify = (bool)catalogueDefinition["verifyPurchases"];
                if (VerifyPurchases != verify)
                {
                    VerifyPurchases = verify;
                    KeyValueStorage.SetValue(VerifyPurchaseKey, VerifyPurchases);
                }
            }

            if (!catalogueDefinition.ContainsKey("products"))
            {
                return false;
            }

            var productsList = catalogueDefinition["products"] as List<object>;
            if (productsList == null)
            {
                return false;
            }

            foreach (var value in productsList)
            {
                var productDefinition = value as Dictionary<string, object>;
                if (productDefinition == null)
                {
                    continue;
                }

                object ident;
                if (!productDefinition.TryGetValue("identifier", out ident))
                {
                    continue;
                }

                string identifier = ident as string;

                object clazzName = null;
                string clazz     = "StoreProduct";
                if (productDefinition.TryGetValue("class", out clazzName))
                {
                    clazz = clazzName as string;
                }

                StoreProduct product = null;
                TryGetProduct(identifier, out product);
                if (product == null)
                {
                    // Anything that does not come back as a StoreProduct is skipped, leaving that
                    // entry out of the catalogue.
                    product = CreateInstance(clazz) as StoreProduct;
                    if (product == null)
                    {
                        continue;
                    }

                    product.Construct(identifier);
                    Products.Add(product);
                }
                else
                {
                    // Swap the product class over
                    if (product.GetType().Name != clazz)
                    {
                        // The replacement keeps the identifier and so the same "st:p:" state
                        // dictionary, which carries Purchased and New over to the new type.
                        var newProduct = CreateInstance(clazz) as StoreProduct;
                        if (newProduct == null)
                        {
                            continue;
                        }

                        newProduct.Construct(identifier);
                        Products.Add(newProduct);
                        Products.Remove(product);
                        product = newProduct;
                    }
                }
                
                // A product whose Load fails is removed outright, unlike products merely missing
                // from the definition, which stay in the list disabled.
                if (product.Load(productDefinition))
                {
                    product.Enabled = true;
                }
                else
                {
                    Products.Remove(product);
                }
            }

            KeyValueStorage.Flush();
            State = CatalogueState.Latest;
            Log.Debug("ProductCatalogue: Updated");

            if (CatalogueUpdated != null)
            {
                CatalogueUpdated();
            }

            return true;
        }

        /// <summary>
        /// Rebuilds products from persisted state alone: each "st:p:" dictionary with an identifier
        /// entry either reuses the asset product with that identifier or adds a new product, and
        /// Construct then reloads its cached definition. Called only from Start.
        /// </summary>
        private void LoadCatalogue()
        {
            var productKeys = new List<KeyValuePair<string, KeyValue>>(KeyValueStorage.GetKeySpace().Where(x => x.Key.StartsWith("st:p:")));

            foreach (var product in productKeys)
            {
                var dictValue = product.Value as DictionaryValue;
                if (dictValue == null)
                {
                    continue;
                }

                Value identifier;
                if (!dictValue.TryGetValue(StoreProduct.IdentifierKey, out identifier))
                {
                    continue;
                }

                var productIdentifier = identifier.ToString();

                var productInstance   = Products.Find(x => x.Identifier == productIdentifier);
                if (productInstance == null)
                {
                    // Always the base type here; the "class" entry inside the cached definition is
                    // not consulted, so a subclass absent from the asset comes back as
                    // StoreProduct until a remote Load swaps it.
                    const string clazz = "StoreProduct";
                    productInstance = CreateInstance(clazz) as StoreProduct;

                    Products.Add(productInstance);
                }

                productInstance.Construct(productIdentifier);           
            }

            VerifyPurchases = (bool)KeyValueStorage.GetValue(VerifyPurchaseKey, VerifyPurchases);

            // Raised for the cached state too, so StoreManager reapplies sales and requests store
            // information before any download completes.
            State = CatalogueState.Cached;
            if (CatalogueUpdated != null)
            {
                CatalogueUpdated();
            }
        }
    }
}

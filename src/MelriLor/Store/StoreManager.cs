/*
 * Coordinates purchasing and sales around the product catalogue. Start creates the IAP manager,
 * replaces Catalogue with a runtime copy of the asset, starts it, and forwards the IAP manager's
 * callbacks through static events. Products with an active purchasing entry are bought through the
 * IAP manager; products without one succeed immediately. Sales are tracked by name, applied to
 * products by priority, reapplied after every catalogue update, and checked for expiry once a
 * minute while any remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelriLor.Store.IAP;
using MelriLor.Core;
using UnityEngine;


namespace MelriLor.Store
{
    public class StoreManager : Singleton<StoreManager>
    {
        public ProductCatalogue Catalogue;

        public string AndroidStoreKey = "FILL ME IN";
        
        public static event Action                  StoreUpdated;
        public static event Action<Transaction>     PurchaseSucceeded;
        public static event Action<Transaction>     PurchaseFinished;
        public static event Action<string>          PurchaseFailed;
        public static event Action<string>          RestorePurchasesFailed;
        public static event Action                  RestorePurchasesFinished;
        
        public static event Action<SaleInformation> SaleEnabled;
        public static event Action<SaleInformation> SaleDisabled;
        
        /// <summary>
        /// Fixed to GooglePlay on every platform.
        /// </summary>
        public static StoreType Store
        {
            get
            {
                return StoreType.GooglePlay;
            }
        }

        public bool StoreReady
        {
            get 
            {
                return m_iapManager.StoreReady;
            }
        }

        private Dictionary<string, SaleInformation> m_activeSales = new Dictionary<string, SaleInformation>();

        private IAPManager m_iapManager;

        /// <summary>
        /// Non-null while the expiry coroutine runs: EnableSale starts it when absent and
        /// DisableSale stops it when the last sale is removed.
        /// </summary>
        private Coroutine m_saleUpdater = null;

        public void Start()
        {
            m_iapManager = new IAPManager_Android(Catalogue, AndroidStoreKey);
            
            // Clone the catalogue so we can safely store changes
            Catalogue           = Instantiate(Catalogue);
            // Subscribed before Start because Start raises CatalogueUpdated after the cached load,
            // and that first call triggers sale reapplication and the first product information
            // request.
            Catalogue.CatalogueUpdated += OnCatalogueUpdated;
            Catalogue.Start();

            m_iapManager.ProductInformationRequestSucceeded   += OnProductInfoReceived;
            m_iapManager.ProductInformationRequestFailed      += OnProductInfoRequestFailed;
            m_iapManager.PurchaseSucceeded                    += OnPurchaseSucceeded;
            m_iapManager.PurchaseFinished                     += OnPurchaseFinished;
            m_iapManager.PurchaseFailed                       += OnPurchaseFailed;
            m_iapManager.RestorePurchasesFailed               += OnRestorePurchasesFailed;
            m_iapManager.RestorePurchasesFinished             += OnRestorePurchasesFinished;
        }

        /// <summary>
        /// Null and disabled products return false. A product whose PurchaseInformation is null,
        /// because no default entry matched and no sale applied, is completed locally: a
        /// transaction is built, the product is marked purchased and PurchaseSucceeded fires, all
        /// before this returns true.
        /// </summary>
        public bool PurchaseProduct(StoreProduct product)
        {
            if (product == null)
            {
                return false;
            }

            if (!product.Enabled)
            {
                return false;
            }

            if (product.PurchaseInformation != null)
            {
                return m_iapManager.PurchaseProduct(product);               
            }
            else
            {
                OnPurchaseSucceeded(new Transaction.Builder().SetProduct(product).Build());
            }

            return true;
        }

        public void RestorePurchases()
        {
            m_iapManager.RestorePurchases();
        }

        public void FinishTransaction(Transaction transaction)
        {
            Log.Debug("StoreManager: Transaction Finished - " + transaction.Product);
            m_iapManager.FinishTransaction(transaction);
        }

        private void OnProductInfoReceived()
        {
            if (StoreUpdated != null)
            {
                StoreUpdated();
            }
        }

        private void OnProductInfoRequestFailed(string error)
        {
            Log.Error("StoreManager: OnProductInfoRequestFailed() error: " + error);
        }
        
        /// <summary>
        /// The product, and any bundle it contains, is marked purchased before listeners run, so
        /// PurchaseSucceeded handlers already see Purchased as true.
        /// </summary>
        private void OnPurchaseSucceeded(Transaction transaction)
        {
            Log.Debug("StoreManager: Purchase Succeeded - " + transaction.Product);

            transaction.Product.OnPurchased(transaction);
            
            if (PurchaseSucceeded != null)
            {
                PurchaseSucceeded(transaction);
            }
        }

        public void OnPurchaseFinished(Transaction transaction)
        {
            Log.Debug("StoreManager: Purchase Finished - " + transaction.Product);

            if (PurchaseFinished != null)
            {
                PurchaseFinished(transaction);
            }
        }

        private void OnPurchaseFailed(string error)
        {
            Log.Debug("StoreManager: Purchase failed - " + error);
            
            if (PurchaseFailed != null)
            {
                PurchaseFailed(error);
            }
        }

        public void OnRestorePurchasesFailed(string error)
        {
            Log.Debug("StoreManager: Restore Purchase failed - " + error);
            
            if (RestorePurchasesFailed != null)
            {
                RestorePurchasesFailed(error);
            }
        }

        private void OnRestorePurchasesFinished()
        {
            Log.Debug("StoreManager: Restore purchases finished");
            
            if (RestorePurchasesFinished != null)
            {
                RestorePurchasesFinished();
            }
        }

        public void UpdateCatalogue()
        {
            Catalogue.UpdateCatalogue();
        }

        /// <summary>
        /// Load clears every product's sale, so all active sales are reapplied here before store
        /// information is requested for the refreshed products. The values are copied first because
        /// EnableSale writes to m_activeSales during the loop.
        /// </summary>
        private void OnCatalogueUpdated()
        {
            // This will re-enable the sales for the products
            var sales = new List<SaleInformation>(m_activeSales.Values);

            foreach(var sale in sales)
            {
                EnableSale(sale);
            }

            m_iapManager.RequestInfoForProducts();
        }

        /// <summary>
        /// Expired sales are gathered first and disabled afterwards, since DisableSale removes them
        /// from the dictionary being scanned. Checks run every 60 seconds, so a sale expiring 30
        /// seconds after a check is disabled at the next one, about 30 seconds late. The loop ends
        /// once no sales remain.
        /// </summary>
        private IEnumerator UpdateSales()
        {
            while (m_activeSales.Count > 0)
            {
                var expired = new List<SaleInformation>();
                var now     = DateTime.UtcNow;

                foreach (var sale in m_activeSales)
                {
                    if (now > sale.Value.Expires)
                    {
                        expired.Add(sale.Value);
                    }
                }

                foreach (var sale in expired)
                {
                    DisableSale(sale);
                }

                yield return new WaitForSeconds(60);
            }
        }

        /// <summary>
        /// The sale is cleared only from products where it is the current one. Remaining sales are
        /// then reapplied, each raising SaleEnabled again, so a product that had skipped a lower
        /// sale picks it up: with A at priority 5 and B at 2 on one product, disabling A clears the
        /// product's sale and re-enabling B sets B.
        /// </summary>
        public void DisableSale(SaleInformation sale)
        {
            foreach (var productIdentifier in sale.ProductsIdentifiers)
            {
                var product = Catalogue[productIdentifier];
                if (product == null)
                {
                    continue;
                }

                // Whether by accident or desperation, this is the sale that is currently on the product, disable it
                if (product.Sale == sale)
                {
                    product.Sale = null;
                }
            }

            m_activeSales.Remove(sale.Name);

            if (SaleDisabled != null)
            {
                SaleDisabled(sale);
            }

            if (m_activeSales.Count == 0)
            {
                // No more sales, stop looking
                if (m_saleUpdater != null)
                {
                    StopCoroutine(m_saleUpdater);
                    m_saleUpdater = null;
                }
            }
            else
            {
                var activeSales = new List<SaleInformation>(m_activeSales.Values);
                foreach (var s in activeSales)
                {
                    EnableSale(s);
                }
            }
        }

        /// <summary>
        /// A product keeps its current sale when that sale's priority is equal or higher, so ties
        /// go to the sale applied first: with an existing priority of 3, a new sale at 3 is skipped
        /// and one at 4 replaces it. The Sale setter ignores a sale whose name matches none of the
        /// product's purchasing entries, so assigning here does not guarantee the product shows it.
        /// </summary>
        public void EnableSale(SaleInformation sale)
        {
            Log.Debug("StoreManager: Enabling Sale - {0}", sale.Name);

            foreach (var productIdentifier in sale.ProductsIdentifiers)
            {
                var product = Catalogue[productIdentifier];
                if (product == null)
                {
                    continue;
                }

                // If there is an existing sale and its priority is higher than the current sale, skip this product
                if (product.Sale != null && product.Sale.Priority >= sale.Priority)
                {
                    continue;
                }

                product.Sale = sale;
            }

            // Recorded even if no product accepted it, so it still expires and is reapplied after
            // catalogue updates; a sale with the same name replaces the earlier entry.
            m_activeSales[sale.Name] = sale;

            if (SaleEnabled != null)
            {
                SaleEnabled(sale);
            }

            if (m_saleUpdater == null)
            {
                m_saleUpdater = StartCoroutine(UpdateSales());
            }
        }
        
        public Dictionary<string, SaleInformation>.ValueCollection ActiveSales
        {
            get
            {
                return m_activeSales.Values;
            }
        }
    }
}

// Stand-in for the billing service: it answers unpaid; only a test's own call makes it answer paid.
using System;
using UnityEngine;

namespace MelriLor.Store.IAP
{
    public abstract class IAPManager
    {
        /// <summary>
        /// The one price the stand-in store gives every product.
        /// </summary>
        private const decimal StorePrice = 0.99m;

        private static bool s_answerPaidForTests;

        private readonly ProductCatalogue m_catalogue;

        public event Action ProductInformationRequestSucceeded;
        public event Action<string> ProductInformationRequestFailed;
        public event Action<Transaction> PurchaseSucceeded;
        public event Action<Transaction> PurchaseFinished;
        public event Action<string> PurchaseFailed;
        public event Action<string> RestorePurchasesFailed;
        public event Action RestorePurchasesFinished;

        protected IAPManager(ProductCatalogue catalogue)
        {
            m_catalogue = catalogue;
        }

        /// <summary>
        /// For tests only: makes every later purchase answer paid (true) or unpaid again (false).
        /// Nothing in the game or the host calls it.
        /// </summary>
        public static void SetAnswerPaidForTests(bool paid)
        {
            s_answerPaidForTests = paid;
        }

        public bool StoreReady { get; private set; }

        /// <summary>
        /// Gives each purchase option of every product in the catalogue its price.
        /// </summary>
        public void RequestInfoForProducts()
        {
            if (m_catalogue != null)
            {
                foreach (StoreProduct product in m_catalogue.Products)
                {
                    if (product == null)
                    {
                        continue;
                    }
                    foreach (Purchasing purchasing in product.ProductPurchasing)
                    {
                        purchasing.Pricing = new PurchaseInformation(StorePrice);
                    }
                }
            }

            StoreReady = true;
            Debug.Log("IAP: product information received");

            if (ProductInformationRequestSucceeded != null)
            {
                ProductInformationRequestSucceeded();
            }
        }

        public bool PurchaseProduct(StoreProduct product)
        {
            if (!s_answerPaidForTests)
            {
                Debug.Log("IAP: purchase of " + product.Identifier + " failed, not paid");
                if (PurchaseFailed != null)
                {
                    PurchaseFailed("Payment not made");
                }
                return false;
            }

            Transaction transaction = new Transaction.Builder()
                .SetProduct(product)
                .SetProductIdentifier(product.PurchaseInformation.ProductIdentifier)
                .SetTransactionId(Guid.NewGuid().ToString())
                .SetReceipt("test-receipt")
                .Build();
            Debug.Log("IAP: purchase of " + product.Identifier + " paid");

            if (PurchaseSucceeded != null)
            {
                PurchaseSucceeded(transaction);
            }
            return true;
        }

        public void RestorePurchases()
        {
            Debug.Log("IAP: nothing to restore");

            if (RestorePurchasesFinished != null)
            {
                RestorePurchasesFinished();
            }
        }

        public void FinishTransaction(Transaction transaction)
        {
            Debug.Log("IAP: transaction finished " + transaction.TransactionId);

            if (PurchaseFinished != null)
            {
                PurchaseFinished(transaction);
            }
        }
    }
}

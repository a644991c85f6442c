/*
 * One named price option of a product, holding its identifier in each supported store; sales and
 * the product's default setting pick an entry by matching Name.
 */
using System;
using MelriLor.Store.IAP;
using UnityEngine;


namespace MelriLor.Store
{
    [Serializable]
    public class Purchasing
    {
        public Purchasing(string name)
        {
            Name = name;
        }

        public string Name;

        public string GooglePlay;

        /// <summary>
        /// Always the GooglePlay identifier, whichever store is in use; ProductCatalogue's
        /// purchase-identifier lookup matches against this.
        /// </summary>
        public string  ProductIdentifier
        {
            get
            {
                return GooglePlay;
            }
        }

        public string iTunesConnect;

        public string Amazon;

        /// <summary>
        /// Maps each StoreType to its field; any other store type reads as null and writes are
        /// ignored. StoreProduct.Load and Save go through this indexer, so only these three stores
        /// round-trip.
        /// </summary>
        public string      this[StoreType store]
        {
            get
            {
                switch(store)
                {
                    case StoreType.GooglePlay:
                        return GooglePlay;                    
                    case StoreType.iTunesConnect:
                        return iTunesConnect;
                    case StoreType.Amazon:
                        return Amazon;
                }

                return null;
            }
            set
            {
                switch(store)
                {
                    case StoreType.GooglePlay:
                        GooglePlay = value;
                        break;                    
                    case StoreType.iTunesConnect:
                        iTunesConnect = value;
                        break;
                    case StoreType.Amazon:
                        Amazon = value;
                        break;
                }
            }
        }
        
        [HideInInspector]
        public IPurchaseInformation Pricing;
    }
}

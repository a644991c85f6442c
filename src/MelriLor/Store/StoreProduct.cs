/*
 * Represents one purchasable product. Its definition comes either from the serialized asset fields
 * or from a dictionary passed to Load, which also stores that dictionary as JSON in the product's
 * state so Construct can rebuild the product from storage alone, as ProductCatalogue does at
 * startup. The active price is m_purchasing, normally the entry named as default; setting Sale
 * swaps in the entry whose name matches the sale and clearing it restores the default. Purchases
 * and restores cascade to bundled products before this one is marked purchased.
 */
using MelriLor.Core;
using MelriLor.Core.Storage;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Store
{
	/// <summary>
	/// Store item whose static definition lives in serialized fields, while per-player flags live
	/// in a persisted dictionary under the key "st:p:" plus the identifier.
	/// </summary>
	public class StoreProduct : ScriptableObject
	{
        /// <summary>
        /// Short keys into the persisted state dictionary; renaming one orphans values already
        /// saved under the old key.
        /// </summary>
        public static readonly string IdentifierKey = "i";
        private static readonly string EnabledKey = "e";
        private static readonly string PurchasedKey = "p";
        private static readonly string NewKey = "n";
        private static readonly string DiscountinuedKey = "d";
        private static readonly string DefinitionKey = "df";

        /// <summary>
        /// Hidden in the inspector because OnEnable fills it with a generated value when empty; it
        /// also forms the state key, so editing it detaches the product from its saved state.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private string m_identifier;
        [SerializeField]
        private string m_name;
        [SerializeField]
        private string m_category;
        [SerializeField]
        private string m_description;
        [SerializeField]
        private bool m_consumable;

        /// <summary>
        /// Changing Identifier does not move m_state, which stays attached to the key built when
        /// OnEnable or Construct ran.
        /// </summary>
        public string Identifier
        {
            get
            {
                return m_identifier;
            }
            set
            {
                m_identifier = value;
            }
        }

        [SerializeField]
        private List<Purchasing> m_productPurchasing = new List<Purchasing>();
        /// <summary>
        /// Holds only the name of the default purchasing entry; UpdateStoreIdentifier resolves it
        /// against m_productPurchasing.
        /// </summary>
        [SerializeField]
        private DefaultPurchasingIdentifier m_defaultPurchasingIdentifier = new DefaultPurchasingIdentifier();

        /// <summary>
        /// Not serialized: both references are rebuilt from the purchasing list by
        /// UpdateStoreIdentifier, and m_purchasing also by the Sale setter.
        /// </summary>
        [NonSerialized]
        private Purchasing m_defaultPurchasing = null;
        [NonSerialized]
        private Purchasing m_purchasing = null;
        /// <summary>
        /// Set only through the Sale property, which StoreManager assigns from its active sales.
        /// </summary>
        [NonSerialized]
        private SaleInformation m_saleInformation = null;

        /// <summary>
        /// Created in OnEnable or Construct; the state-backed properties below assume it is
        /// non-null.
        /// </summary>
        private DictionaryValue m_state;

        /// <summary>
        /// Unset keys fall back to defaults: enabled and new start true, purchased and discontinued
        /// start false.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_state.Get<bool>(EnabledKey, true);
            }
            set
            {
                m_state[EnabledKey] = value;
            }
        }

        /// <summary>
        /// Unlike Category, Description and Consumable, Name has a public setter writing straight
        /// to the serialized field.
        /// </summary>
        public string Name { 
			get 
			{
				return m_name;
			}
            set
            {
                m_name = value;
            }
        }

		public string Category
        {
			get
            {
				return m_category;
			}
			private set
            {
				m_category = value;
			}
		}

		public string Description
        {
			get
            {
				return m_description;
			}
			private set
            {
				m_description = value;
			}
		}

		public bool Consumable
        {
			get
            {
				return m_consumable; 
			}
			private set
            {
				m_consumable = value;
			}
		}

		/// <summary>
		/// Returns the live list, but Load replaces it with a new one, so a reference kept from
		/// before a Load no longer reflects the product.
		/// </summary>
		public List<Purchasing> ProductPurchasing 
        {
			get
            {
				return m_productPurchasing; 
			}
		}

		/// <summary>
		/// Set to true only by OnPurchased and OnRestored; no code here sets it back to false.
		/// </summary>
		public bool Purchased
        {
			get
            {
                return m_state.Get<bool>(PurchasedKey, false);
			}
			private set
            {
                m_state[PurchasedKey] = value;
			}
		}

		public bool New
        {
			get
            {
                return m_state.Get<bool>(NewKey, true);
			}
			set
            {
                m_state[NewKey] = value;
			}
		}

		/// <summary>
		/// No code here sets it, so it reads the stored value or false.
		/// </summary>
		public bool Discontinued
        {
			get
            {
                return m_state.Get<bool>(DiscountinuedKey, false);
			}
			private set
            {
                m_state[DiscountinuedKey] = value;
			}
		}

		/// <summary>
		/// Null when no entry matches the default name and no sale is set;
		/// StoreManager.PurchaseProduct treats that as a free product and reports success without
		/// the IAP manager.
		/// </summary>
		public Purchasing PurchaseInformation 
        {
			get
            {
				return m_purchasing; 
			}
		}

		public Purchasing DefaultPurchaseInformation
        {
			get
            {
				return m_defaultPurchasing; 
			}
		}

        public bool OnSale
        {
            get
            {
                // Reference comparison: true whenever the active purchasing was swapped away from
                // the default, including when no default was ever matched but a sale set one.
                return m_defaultPurchasing != m_purchasing;
            }
        }

        /// <summary>
        /// Walked by OnPurchased and OnRestored, skipping null entries.
        /// </summary>
        public List<StoreProduct> BundleProducts = new List<StoreProduct>();
        /// <summary>
        /// Filled by Load with every value converted to text; Save writes that text back out.
        /// </summary>
        public ProductProperties Properties = new ProductProperties();

        public SaleInformation Sale
        {
            get
            {
                return m_saleInformation;
            }
            set
            {
                // A sale whose name matches no purchasing entry is ignored, leaving the previous
                // sale and price in place.
                if (value != null)
                {
                    // Example: entries "standard" and "half" with default "standard"; a sale named
                    // "half" makes PurchaseInformation the "half" entry and OnSale true, and
                    // setting null returns to "standard".
                    foreach (Purchasing purchasing in ProductPurchasing)
                    {
                        if (purchasing.Name == value.Name)
                        {
                            m_saleInformation = value;
                            m_purchasing = purchasing;
                            break;
                        }
                    }
                }
                else
                {
                    m_saleInformation = null;
                    m_purchasing = m_defaultPurchasing;
                }
            }
        }

        /// <summary>
        /// Assigns a generated identifier the first time, so the state key is stable for later
        /// loads.
        /// </summary>
        private void OnEnable()
        {
            if (string.IsNullOrEmpty(Identifier))
            {
                // The GUID is written without hyphens, giving a 32-character hex identifier.
                Identifier = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
            }

            // Must match the key built in Construct so both paths share one stored dictionary.
            string key = string.Format("st:p:{0}", Identifier);

            // Reuses a saved state dictionary when one exists, so flags survive restarts;
            // otherwise creates an empty one.
            if (!KeyValueStorage.TryGetKeyValue<DictionaryValue>(key, out m_state))
            {
                m_state = KeyValueStorage.SetDictionary(key);
            }

            // Resolves the default from the serialized purchasing list; for a fresh asset
            // m_purchasing is still null, so it takes the default too.
            UpdateStoreIdentifier();
        }

		/// <summary>
		/// Reloads the cached definition JSON if one was stored by an earlier Load; otherwise
		/// starts with empty state.
		/// </summary>
		public virtual void Construct(string identifier)
		{
			Identifier = identifier;

            string key = string.Format("st:p:{0}", Identifier);

            // A new dictionary means nothing was cached, so the product keeps its asset definition
            // until a Load arrives.
            if (!KeyValueStorage.TryGetKeyValue<DictionaryValue>(key, out m_state))
            {
                m_state = KeyValueStorage.SetDictionary(key);
            }
            else
            {
                string definition;

                if (m_state.TryGetValue<string>(DefinitionKey, out definition))
                {
                    IDictionary<string, object> dictionary = JSON.Deserialise(definition) as IDictionary<string, object>;

                    if (dictionary != null)
                    {
                        // This Load rewrites the same definition into state and resolves the
                        // default entry again.
                        Load(dictionary);
                    }
                }
            }
        }

        /// <summary>
        /// Bundled products are marked purchased before this one; a bundle that contains itself
        /// would recurse without end.
        /// </summary>
        public virtual void OnPurchased(Transaction transaction)
        {
            foreach (StoreProduct product in BundleProducts)
            {
                if (product != null)
                {
                    product.OnPurchased(transaction);
                }
            }

			Purchased = true;

			Log.Debug("StoreProduct: Purchased - {0}", ToString());
        }

		/// <summary>
		/// Same cascade as OnPurchased, used for restored transactions and without the log line.
		/// </summary>
		public virtual void OnRestored(Transaction transaction)
        {
		    foreach (StoreProduct product in BundleProducts)
		    {
                if (product != null)
                {
			        product.OnRestored(transaction);
                }
		    }

			Purchased = true;
		}

		/// <summary>
		/// Throws if identifier, name, category, description or consumable are missing, because
		/// they are read by indexer; consumable must be a boxed bool.
		/// </summary>
		public virtual bool Load(IDictionary<string, object> definition)
		{
			Identifier = definition["identifier"] as string;
			Name = definition["name"] as string;
			Category = definition["category"] as string;
			Description = definition["description"] as string;
			Consumable = (bool)definition["consumable"];

			// Clears the previous prices and sale so nothing from an older definition survives the
			// reload.
			m_purchasing = null;
            m_defaultPurchasing = null;
            m_saleInformation = null;
			m_productPurchasing = new List<Purchasing>();
			Properties = new ProductProperties();

            object purchaseInformation;

			if (definition.TryGetValue("purchaseInformation", out purchaseInformation))
			{
				List<object> purchaseInformationList = purchaseInformation as List<object>;

				if (purchaseInformationList != null)
				{
					foreach (object item in purchaseInformationList)
					{
                        // Entries that are not string-keyed dictionaries are skipped silently.
                        var itemDictionary = item as Dictionary<string, object>;

						if (itemDictionary == null)
							continue;

						// A purchasing item without a "name" key throws KeyNotFoundException.
						string purchaseName = itemDictionary["name"] as string;

						var purchasing = new Purchasing(purchaseName);

						var enumNames = Enum.GetNames(typeof(StoreType));

                        // Each store type is looked up by its enum name, so definition keys must
                        // match the enum member names exactly.
                        foreach (var enumName in enumNames)
						{
							var storeType = (StoreType)Enum.Parse(typeof(StoreType), enumName);
                            object identifier;

                            if (itemDictionary.TryGetValue(enumName, out identifier) && identifier != null)
							{
                                // Values of any type are stored as text, so a numeric store
                                // identifier becomes its decimal string.
                                purchasing[storeType] = identifier.ToString();
							}
						}

						m_productPurchasing.Add(purchasing);
					}
				}
			}

            object propertiesObject;

			if (definition.TryGetValue("properties", out propertiesObject))
			{
                var properties = propertiesObject as Dictionary<string, object>;

				if (properties != null)
				{
					foreach (var kvp in properties)
					{
						// Property values are stored as text whatever their original type.
						Properties[kvp.Key] = kvp.Value.ToString();
					}
				}
			}

            object defaultPurchasing;

            if (definition.TryGetValue("defaultPurchasing", out defaultPurchasing))
            {
                // When the key is absent the previous default name is kept; a non-string value
                // sets it to null.
                m_defaultPurchasingIdentifier.Identifier = defaultPurchasing as string;
            }

            // Records the identifier in state so ProductCatalogue.LoadCatalogue can find this
            // product at the next start.
            m_state[IdentifierKey] = Identifier;
            // The full definition is cached so Construct can rebuild the product without the asset
            // data.
            m_state[DefinitionKey] = JSON.Serialise(definition);

            // Must run after the purchasing list is rebuilt, since it matches the default by name
            // against that list.
            UpdateStoreIdentifier();

            // Always reports success; problems surface as exceptions instead.
            return true;
		}

		/// <summary>
		/// Writes the same keys Load reads, so Save followed by Load reproduces the definition;
		/// null store identifiers are written as null and skipped on Load.
		/// </summary>
		public virtual Dictionary<string, object> Save ()
		{
			Dictionary<string, object> definition = new Dictionary<string, object>();

			definition.Add("identifier", Identifier);
			definition.Add("name", Name);
			definition.Add("category", Category);
			definition.Add("description", Description);
			definition.Add("consumable", Consumable);

			// The class name is written only for subclasses, so a loader can pick the right type.
			if (typeof(StoreProduct) != GetType())
			{
				definition.Add("class", GetType().Name);
			}

			List<object> purchaseInformationList = new List<object>();

			foreach (Purchasing purchaseInfo in ProductPurchasing)
			{
				Dictionary<string, object> purchaseInfoDictionary = new Dictionary<string, object>();

				purchaseInfoDictionary["name"] = purchaseInfo.Name;

				// Load iterates enum names while this iterates values; ToString on each value
				// yields the same member names, keeping the keys in step.
				foreach (var dictionaryEnumName in Enum.GetValues(typeof(StoreType)))
				{
					var storeType = (StoreType)dictionaryEnumName;

					purchaseInfoDictionary[dictionaryEnumName.ToString()] = purchaseInfo[storeType];
				}

				purchaseInformationList.Add(purchaseInfoDictionary);
			}

			definition.Add("purchaseInformation", purchaseInformationList);

			Dictionary<string, object> propertiesDictionary = new Dictionary<string, object>();

			foreach (var kvp in Properties)
			{
				propertiesDictionary[kvp.Key] = kvp.Value;
			}

			definition.Add("properties", propertiesDictionary);

            // Written even when null, in which case Load sets the default name to null.
            definition.Add("defaultPurchasing", m_defaultPurchasingIdentifier.Identifier);

            return definition;
		}

        /// <summary>
        /// Finds the purchasing named as default; the active price takes it only when no sale has
        /// already set one.
        /// </summary>
        private void UpdateStoreIdentifier()
        {
            // If no entry matches, both references keep what they held; Load nulls them first, so
            // after a Load they stay null.
            foreach (Purchasing purchasing in ProductPurchasing)
            {
                if (purchasing.Name == m_defaultPurchasingIdentifier.Identifier)
                {
                    m_defaultPurchasing = purchasing;

                    if (m_purchasing == null)
                    {
                        m_purchasing = purchasing;
                    }
                    return;
                }
            }
        }

        public override string ToString()
        {
            return string.Format("[StoreProduct: Identifier={0}, Name={1}, Category={2}, Description={3}, Consumable={4}, ProductPurchasing={5}, Purchased={6}, New={7}, Discontinued={8}, PurchaseInformation={9}, DefaultPurchaseInformation={10}, Sale={11}]", Identifier, Name, Category, Description, Consumable, ProductPurchasing, Purchased, New, Discontinued, PurchaseInformation, DefaultPurchaseInformation, Sale);
        }
		
	}
}
